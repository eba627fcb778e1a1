/*
 * Replays a recorded movement file on a player's skeleton one frame per key press, and holds
 * helpers that load record lists and log their histories. Start prepares the managers and the
 * player, then checkModel loads a record and arms replay. Each N press in Update writes one
 * frame's bone positions and rotations, and replay stops after the last frame. The frame counter
 * and bone buffers are fields shared by checkModel and Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class UtilsScene : MonoBehaviour
{
    public DetectManager dm = null;
    public PlayerManager pm = null;
    public Pose target_pose;

    private Player player;
    private bool check_model = false;
    private RecordData record = null;
    private int frame_number;
    private int bones_number;
    private int frame;
    private int bone_index;
    private Dictionary<HumanBodyBones, Vector3> skeletons, rotations;
    private HumanBodyBones human_bone;
    private Transform bone;
    private Vector3 vector3;

    /// <summary>
    /// The player is fetched and assigned before checkModel runs, because checkModel reads the
    /// player's bone count.
    /// </summary>
    void Start()
    {
        pm.init(1);
        player = pm.getPlayer(0);
        player.setId("9527");
        dm.initFileId();
        dm.initPlayer();
        checkModel(Pose.HopRight, 0);
    }

    void Update()
    {
        if (check_model && Input.GetKeyDown(KeyCode.N))
        {
            // frame starts at 0 and advances by one per press; once it reaches frame_number, the
            // next press logs and clears check_model, so later presses do nothing.
            if (frame < frame_number)
            {
                skeletons = record.getSkeletons(frame);
                rotations = record.getRotations(frame);
                for (bone_index = 0; bone_index < bones_number; bone_index++)
                {
                    // Only indices that Player.validIndex accepts are mapped to bones; recorded
                    // rotations are Euler angles, converted to a quaternion.
                    if (Player.validIndex(bone_index))
                    {
                        human_bone = Player.indexToBones(bone_index);
                        bone = player.getBoneTransform(bone_index);
                        vector3 = skeletons[human_bone];
                        bone.position = vector3;

                        vector3 = rotations[human_bone];
                        bone.rotation = Quaternion.Euler(vector3);
                    }
                }

                frame += 1;
            }
            else
            {
                Utils.log($"Replay finished at {frame} frame.");
                check_model = false;
            }
        }
    }

    /// <summary>
    /// Only every second file is used: there are Length/2 choices, and choice n reads
    /// file_paths[2n], with an out-of-range file_index clamped to the last choice. With 6 files,
    /// index 5 becomes 2 and reads file_paths[4]; with no files the clamp gives 0 and indexing the
    /// empty array throws.
    /// </summary>
    private void checkModel(Pose pose, int file_index)
    {
        string dir_path = System.IO.Path.Combine(Application.streamingAssetsPath, "MovementData");
        dir_path = System.IO.Path.Combine(dir_path, pose.ToString());
        string[] file_paths = System.IO.Directory.GetFiles(dir_path);

        if(file_index >= file_paths.Length / 2)
        {
            file_index = Mathf.Max(0, file_paths.Length / 2 - 1);
        }

        string path = file_paths[file_index * 2];
        Utils.log($"path: {path}");

        record = RecordData.loadRecordData(path);
        frame_number = record.getPostureNumber();
        bones_number = player.getBonesNumber();
        check_model = true;
    }

    private void getRecordsNumber(string path)
    {
        List<RecordData> recordDatas = RecordData.loadRecordDatas(path);
        Utils.log($"#records: {recordDatas.Count}");
    }

    /// <summary>
    /// Logs the first and last stored value for each pose in both histories; each list must be
    /// non-empty.
    /// </summary>
    private void checkHistoryValue(string path)
    {
        List<RecordData> recordDatas = RecordData.loadRecordDatas(path);
        for (int i = 0; i < recordDatas.Count; i++)
        {
            RecordData recordData = recordDatas[i];
            Dictionary<Pose, List<string>> dic = recordData.accuracy_history;
            foreach (Pose pose in dic.Keys)
            {
                List<string> average_accuracy = dic[pose];
                Utils.log($"({pose}-{i}) First accuracy: {average_accuracy[0]}");
                Utils.log($"({pose}-{i}) Last accuracy: {average_accuracy[average_accuracy.Count - 1]}");
            }

            dic = recordData.threshold_history;
            foreach (Pose pose in dic.Keys)
            {
                List<string> thresholds = dic[pose];
                Utils.log($"({pose}-{i}) First threshold: {thresholds[0]}");
                Utils.log($"({pose}-{i}) Last threshold: {thresholds[thresholds.Count - 1]}");
            }
        }
    }

    /// <summary>
    /// For each pose, this splits every history string into per-part values and keeps, for each
    /// part, only values that beat that part's running maximum, which starts at 0. If one part
    /// reads 0.2, 0.1, 0.5, the kept list is [0.2, 0.5], and values of 0 or below are never kept.
    /// The part count comes from the first entry.
    /// </summary>
    private void displayDuringHistory(string path)
    {
        List<RecordData> recordDatas = RecordData.loadRecordDatas(path);
        int i = 0;
        foreach (RecordData recordData in recordDatas)
        {
            Dictionary<Pose, List<string>> accuracy_history = recordData.accuracy_history;
            foreach(Pose pose in accuracy_history.Keys)
            {
                List<List<float>> accuracy_record = new List<List<float>>();
                List<string> average_accuracy = accuracy_history[pose];
                Utils.log($"n_value: {average_accuracy.Count}");
                int n_part = stringArrayToFloatArray(average_accuracy[0]).Length;
                Utils.log($"n_part: {n_part}");
                float[] max_value = new float[n_part];

                for(int j=0; j<n_part; j++)
                {
                    accuracy_record.Add(new List<float>());
                }

                // resolve
                foreach(string str in average_accuracy)
                {
                    float[] float_array = stringArrayToFloatArray(str);
                    for (int j = 0; j < n_part; j++)
                    {
                        if (float_array[j] > max_value[j])
                        {
                            accuracy_record[j].Add(float_array[j]);
                            max_value[j] = float_array[j];
                        }
                    }
                }

                Utils.log($"#{i} Pose: {pose}, accuracy: {Utils.listToString2(accuracy_record)}");
            }
            i++;
        }
    }

    /// <summary>
    /// Drops the first and last characters, then splits on commas and parses each trimmed piece, so
    /// "[0.5, 0.75]" gives {0.5, 0.75}.
    /// </summary>
    private float[] stringArrayToFloatArray(string array)
    {
        array = array.Substring(1, array.Length - 2);
        string[] strings = array.Split(',');

        int n_string = strings.Length;
        float[] float_array = new float[n_string];
        for(int i=0; i<n_string; i++)
        {
            float_array[i] = float.Parse(strings[i].Trim());
        }

        return float_array;
    }
}
