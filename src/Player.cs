/*
 * One player's avatar. Its bones are child Transforms named after HumanBodyBones, which the sensor
 * moves; the player's posture is read from them. It keeps, per pose, one accuracy slot for each of
 * the ConfigData.n_posture key postures, its thresholds through PlayerData, the pose it matched,
 * per-game and cumulative pose counts, the labels it is asked for, and its gender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : MonoBehaviour {

    /// <summary>
    /// The bones the sensor tracks and the game records; the other HumanBodyBones are not read.
    /// </summary>
    private static readonly HashSet<HumanBodyBones> tracked_bones = new HashSet<HumanBodyBones> {
        HumanBodyBones.Hips, HumanBodyBones.Head,
        HumanBodyBones.LeftUpperArm, HumanBodyBones.LeftHand, HumanBodyBones.RightUpperArm, HumanBodyBones.RightHand,
        HumanBodyBones.LeftLowerLeg, HumanBodyBones.LeftFoot, HumanBodyBones.RightLowerLeg, HumanBodyBones.RightFoot
    };

    private int player_index;
    private PlayerData player_data;
    private Gender gender = Gender.Boy;
    private Pose matched_pose = Pose.None;
    private List<PoseLabel> target_labels = new List<PoseLabel>();
    private Dictionary<HumanBodyBones, Transform> bones;
    private Dictionary<Pose, float[]> accuracies = new Dictionary<Pose, float[]>();
    private Dictionary<Pose, int> count_dict = zeroCountDict();
    private Dictionary<Pose, int> cum_count_dict = zeroCountDict();

    public static bool validIndex(int index) {
        return tracked_bones.Contains((HumanBodyBones)index);
    }

    public static HumanBodyBones indexToBones(int index) {
        return (HumanBodyBones)index;
    }

    private static Dictionary<Pose, int> zeroCountDict() {
        return Enum.GetValues(typeof(Pose)).Cast<Pose>().ToDictionary(pose => pose, pose => 0);
    }

    public int getBonesNumber() {
        return (int)HumanBodyBones.LastBone;
    }

    /// <summary>
    /// The tracked bones among the avatar's children, found by name on first use.
    /// </summary>
    private Dictionary<HumanBodyBones, Transform> getBones() {
        if (bones == null) {
            bones = new Dictionary<HumanBodyBones, Transform>();
            foreach (Transform child in GetComponentsInChildren<Transform>(true)) {
                if (Enum.IsDefined(typeof(HumanBodyBones), child.name)) {
                    HumanBodyBones bone = (HumanBodyBones)Enum.Parse(typeof(HumanBodyBones), child.name);
                    if (tracked_bones.Contains(bone)) {
                        bones[bone] = child;
                    }
                }
            }
        }
        return bones;
    }

    public Transform getBoneTransform(int index) {
        return getBones()[indexToBones(index)];
    }

    /// <summary>
    /// The bones' world positions and rotations (Euler angles) now.
    /// </summary>
    public Posture getPosture() {
        Posture posture = new Posture {
            skeletons = new Dictionary<HumanBodyBones, Vector3>(),
            rotations = new Dictionary<HumanBodyBones, Vector3>()
        };
        foreach (KeyValuePair<HumanBodyBones, Transform> bone in getBones()) {
            posture.skeletons[bone.Key] = bone.Value.position;
            posture.rotations[bone.Key] = bone.Value.rotation.eulerAngles;
        }
        return posture;
    }

    public void setIndex(int index) {
        player_index = index;
    }

    public int index() {
        return player_index;
    }

    /// <summary>
    /// Loads the player's data, or creates its file with the default thresholds.
    /// </summary>
    public void setId(string id) {
        player_data = new PlayerData(id);
        player_data.save();
    }

    public string getId() {
        return player_data.id;
    }

    public void savePlayerData() {
        player_data.save();
    }

    public void writeGameStage(GameStage game_stage) {
        player_data.setGameStage(game_stage);
    }

    public void setGender(Gender gender) {
        this.gender = gender;
    }

    public Gender getGender() {
        return gender;
    }

    /// <summary>
    /// The pose's live accuracy slots, one per key posture.
    /// </summary>
    public float[] getAccuracy(Pose pose) {
        if (!accuracies.ContainsKey(pose)) {
            accuracies.Add(pose, new float[ConfigData.n_posture]);
        }
        return accuracies[pose];
    }

    public void resetAccuracy(Pose pose) {
        Array.Clear(getAccuracy(pose), 0, ConfigData.n_posture);
    }

    /// <summary>
    /// The pose's thresholds as PlayerData holds them, so changes to the array are saved.
    /// </summary>
    public float[] getThreshold(Pose pose) {
        return player_data.readThreshold(pose);
    }

    /// <summary>
    /// When accuracy has not reached the threshold at index, lowers that threshold by
    /// ConfigData.learning_rate, not below ConfigData.min_threshold.
    /// </summary>
    public void modifyThreshold(Pose pose, int index, float accuracy) {
        float[] thresholds = getThreshold(pose);
        if (accuracy < thresholds[index] && thresholds[index] > ConfigData.min_threshold) {
            thresholds[index] = Mathf.Max(thresholds[index] - ConfigData.learning_rate, ConfigData.min_threshold);
        }
    }

    public void setMatchedPose(Pose pose) {
        matched_pose = pose;
    }

    public Pose getMatchedPose() {
        return matched_pose;
    }

    public void setTargetLabel(PoseLabel[] labels) {
        target_labels = new List<PoseLabel>(labels);
    }

    public List<PoseLabel> getTargetLabels() {
        return target_labels;
    }

    public void countPose(Pose pose) {
        count_dict[pose] += 1;
        cum_count_dict[pose] += 1;
    }

    public int getPoseCount(Pose pose) {
        return count_dict[pose];
    }

    public int getLabelCount(PoseLabel label) {
        return Linker.labelToPoses(label).Sum(pose => count_dict[pose]);
    }

    /// <summary>
    /// Every pose's count over all games of this run, zeros included.
    /// </summary>
    public Dictionary<Pose, int> getCumCountDict() {
        return cum_count_dict;
    }

    /// <summary>
    /// Starts the per-game counts again; the cumulative counts are kept.
    /// </summary>
    public void resetCountDict() {
        count_dict = zeroCountDict();
    }
}
