/*
 * One recorded attempt: per frame the tracked bones' positions and rotations, and per detected pose
 * the accuracy and threshold slots of every frame as "[a, b, c, d, e]" strings, with the player,
 * the asked labels, the detect mode and the player's starting position. A file holds one JSON
 * record per line. Vectors are stored as [x, y, z] float arrays, since Newtonsoft.Json cannot
 * write Unity's Vector3.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class RecordData {

    public string id;
    public Gender gender;
    public List<PoseLabel> labels;
    public DetectMode detect_mode;
    /** the player's position when the attempt began (DetectManager.resetInitPos) */
    public float[] init_position;
    public List<Dictionary<HumanBodyBones, float[]>> skeletons = new List<Dictionary<HumanBodyBones, float[]>>();
    public List<Dictionary<HumanBodyBones, float[]>> rotations = new List<Dictionary<HumanBodyBones, float[]>>();
    public Dictionary<Pose, List<string>> accuracy_history = new Dictionary<Pose, List<string>>();
    public Dictionary<Pose, List<string>> threshold_history = new Dictionary<Pose, List<string>>();

    public RecordData() {}

    public RecordData(Player player, DetectMode detect_mode) {
        id = player.getId();
        gender = player.getGender();
        labels = new List<PoseLabel>(player.getTargetLabels());
        this.detect_mode = detect_mode;
    }

    public void addPosture(Posture posture) {
        skeletons.Add(posture.skeletons.ToDictionary(bone => bone.Key, bone => new float[] { bone.Value.x, bone.Value.y, bone.Value.z }));
        rotations.Add(posture.rotations.ToDictionary(bone => bone.Key, bone => new float[] { bone.Value.x, bone.Value.y, bone.Value.z }));
    }

    public void addHistory(Pose pose, float[] accuracy, float[] threshold) {
        if (!accuracy_history.ContainsKey(pose)) {
            accuracy_history.Add(pose, new List<string>());
            threshold_history.Add(pose, new List<string>());
        }
        accuracy_history[pose].Add(Utils.arrayToString(accuracy));
        threshold_history[pose].Add(Utils.arrayToString(threshold));
    }

    public int getPostureNumber() {
        return skeletons.Count;
    }

    public Dictionary<HumanBodyBones, Vector3> getSkeletons(int frame) {
        return skeletons[frame].ToDictionary(bone => bone.Key, bone => new Vector3(bone.Value[0], bone.Value[1], bone.Value[2]));
    }

    public Dictionary<HumanBodyBones, Vector3> getRotations(int frame) {
        return rotations[frame].ToDictionary(bone => bone.Key, bone => new Vector3(bone.Value[0], bone.Value[1], bone.Value[2]));
    }

    /// <summary>
    /// Appends this record as one line, creating the folders first.
    /// </summary>
    public void save(string path) {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.AppendAllText(path, JsonConvert.SerializeObject(this) + "\n");
    }

    /// <summary>
    /// The first record of the file.
    /// </summary>
    public static RecordData loadRecordData(string path) {
        return JsonConvert.DeserializeObject<RecordData>(File.ReadLines(path).First());
    }

    public static List<RecordData> loadRecordDatas(string path) {
        return File.ReadLines(path)
            .Where(line => line.Trim() != "")
            .Select(line => JsonConvert.DeserializeObject<RecordData>(line))
            .ToList();
    }
}
