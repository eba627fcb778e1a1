/*
 * The recorded movements of each pose, under StreamingAssets/MovementData/<Pose>/ (one RecordData
 * per line of each .txt file, one recording per record). The static load gives every recording's
 * frames as postures; the instance load keeps, per recording, ConfigData.n_posture evenly spaced
 * key postures as the pose's standards. Files are read inside the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

public class MultiPosture {

    public PoseEvent onMultiPostureLoaded = new PoseEvent();

    private Dictionary<Pose, List<List<Posture>>> multi_postures = new Dictionary<Pose, List<List<Posture>>>();

    /// <summary>
    /// Every recording of the pose under root (root "" is StreamingAssets/MovementData), in file
    /// order, as its frames.
    /// </summary>
    public static Task<List<List<Posture>>> loadMultiPosture(string root, Pose pose) {
        if (root == "") {
            root = Path.Combine(Application.streamingAssetsPath, "MovementData");
        }
        List<List<Posture>> recordings = new List<List<Posture>>();
        foreach (string path in Directory.GetFiles(Path.Combine(root, pose.ToString()), "*.txt").OrderBy(path => path, StringComparer.Ordinal)) {
            foreach (RecordData record in RecordData.loadRecordDatas(path)) {
                List<Posture> frames = new List<Posture>();
                for (int frame = 0; frame < record.getPostureNumber(); frame++) {
                    frames.Add(new Posture { skeletons = record.getSkeletons(frame), rotations = record.getRotations(frame) });
                }
                recordings.Add(frames);
            }
        }
        return Task.FromResult(recordings);
    }

    public async Task loadMultiPosture(Pose pose) {
        List<List<Posture>> standards = new List<List<Posture>>();
        foreach (List<Posture> frames in await loadMultiPosture("", pose)) {
            List<Posture> key_postures = new List<Posture>();
            for (int i = 0; i < ConfigData.n_posture; i++) {
                key_postures.Add(frames[(int)Math.Round(i * (frames.Count - 1) / (double)(ConfigData.n_posture - 1))]);
            }
            standards.Add(key_postures);
        }
        multi_postures[pose] = standards;
        onMultiPostureLoaded.Invoke(pose);
    }

    /// <summary>
    /// The pose's standards: per recording its key postures; empty when none are loaded.
    /// </summary>
    public List<List<Posture>> getMultiPostures(Pose pose) {
        return multi_postures.ContainsKey(pose) ? multi_postures[pose] : new List<List<Posture>>();
    }
}
