/*
 * Maps between pose labels, which name an action without a side, and poses, which add Left or
 * Right. Six labels have a fixed left/right pair in a static table; any other label or pose is
 * matched to the enum member with the same name, which must exist or Enum.Parse throws. Options
 * holds one label for the left side and one for the right. The IEnumerable helpers list enum
 * members or expand labels lazily.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public struct Options{
    public PoseLabel left, right;
    public (PoseLabel, PoseLabel) getOptions(){
        return (left, right);
    }

    /// <summary>
    /// Checks left before right, so if both sides hold the same label the answer is "left"; a label
    /// on neither side is logged as an error and gives an empty string.
    /// </summary>
    public string whichOption(PoseLabel label){
	if(label == left){
	    return "left";
	}
	else if(label == right) {
	    return "right";
	}
	else {
	    Utils.error($"{label} 不在 Action 當中");
	    return string.Empty;
	}
    }

    /*
     * 鏡射Option 的 label 到另外一邊
     */
    public static Options mirrorOptions(Options options) {
        // Swaps the sides: left Hop, right Kick becomes left Kick, right Hop. Options is a struct,
        // so the argument itself is not changed.
        Options new_options;
        new_options.left = options.right;
        new_options.right = options.left;
	return new_options;
    }
    public override string ToString(){
        return $"Action | left: {left}, right: {right}";
    }
}

public class Linker {
    public const string game_place_scene_name = "main";
    /// <summary>
    /// Built once in the static constructor and only read afterwards.
    /// </summary>
    private static Dictionary<PoseLabel, List<Pose>> label_to_poses;
    static Linker() {
        label_to_poses = new Dictionary<PoseLabel, List<Pose>>();
        label_to_poses.Add(PoseLabel.Hop, new List<Pose> { Pose.HopLeft, Pose.HopRight });
        label_to_poses.Add(PoseLabel.Strike, new List<Pose> { Pose.StrikeLeft, Pose.StrikeRight });
        label_to_poses.Add(PoseLabel.Kick, new List<Pose> { Pose.KickLeft, Pose.KickRight });
        label_to_poses.Add(PoseLabel.Wave, new List<Pose> { Pose.WaveLeft, Pose.WaveRight });
        label_to_poses.Add(PoseLabel.CrossJump, new List<Pose> { Pose.CrossJumpLeft, Pose.CrossJumpRight });
        label_to_poses.Add(PoseLabel.Dribble, new List<Pose> { Pose.DribbleLeft, Pose.DribbleRight });
    }
    /// <summary>
    /// Returns the table's own list for the six paired labels, so callers must not change it; other
    /// labels give a new one-element list.
    /// </summary>
    public static List<Pose> labelToPoses(PoseLabel label){
        // PoseLabel 轉換 Pose
        if(label_to_poses.ContainsKey(label)) {
            return label_to_poses[label];
        }
        else {
            Pose pose = (Pose) System.Enum.Parse(typeof(Pose), label.ToString());
            Utils.log($"label: {label}, pose: {pose}");
            return new List<Pose> { pose };
        }
    }
    public static List<Pose> labelsToPoses(List<PoseLabel> labels) {
        return labelsToPosesCore(labels);
    }

    public static List<Pose> labelsToPoses(params PoseLabel[] labels) {
	return labelsToPosesCore(labels);
    }
    /// <summary>
    /// Takes an untyped sequence so both overloads can share it; every item must be a PoseLabel.
    /// Duplicates collapse through the HashSet: [Hop, Hop] gives HopLeft and HopRight once each, in
    /// no guaranteed order.
    /// </summary>
    public static List<Pose> labelsToPosesCore(System.Collections.IEnumerable labels){
        var poses = new HashSet<Pose>();
        foreach(PoseLabel label in labels){
            foreach(Pose pose in labelToPoses(label)){
                poses.Add(pose);
            }
        }
        return poses.ToList();
    }

    /// <summary>
    /// The inverse of labelToPoses: both sides of a pair give the shared label, so KickRight gives
    /// Kick.
    /// </summary>
    public static PoseLabel poseToLabel(Pose pose)
    {
        switch (pose)
        {
            case Pose.HopLeft:
            case Pose.HopRight:
                return PoseLabel.Hop;
            case Pose.StrikeLeft:
            case Pose.StrikeRight:
                return PoseLabel.Strike;
            case Pose.KickLeft:
            case Pose.KickRight:
                return PoseLabel.Kick;
            case Pose.WaveLeft:
            case Pose.WaveRight:
                return PoseLabel.Wave;
            case Pose.CrossJumpLeft:
            case Pose.CrossJumpRight:
                return PoseLabel.CrossJump;
            case Pose.DribbleLeft:
            case Pose.DribbleRight:
                return PoseLabel.Dribble;
            default:
                return (PoseLabel)System.Enum.Parse(typeof(PoseLabel), pose.ToString());
        }
    }

    public static List<PoseLabel> posesToLabels(params Pose[] poses) {
        return posesToLabelsCore(poses);
    }
    public static List<PoseLabel> posesToLabels(List<Pose> poses) {
	return posesToLabelsCore(poses);
    }
    /// <summary>
    /// [HopLeft, HopRight, Wave] gives Hop and Wave; as with poses, the order of the result is not
    /// guaranteed.
    /// </summary>
    public static List<PoseLabel> posesToLabelsCore(System.Collections.IEnumerable poses){
	var labels = new HashSet<PoseLabel>();
        foreach(Pose pose in poses) {
            labels.Add(Linker.poseToLabel(pose));
	}
	return labels.ToList();
    }

    // ienumerate types
    public static System.Collections.IEnumerable ienumLabels()
    {
        // Yields every PoseLabel member as a boxed value, in the order Enum.GetValues returns
        // them.
        System.Array arrays = System.Enum.GetValues(typeof(PoseLabel));
        int len = arrays.Length;
        for (int i = 0; i < len; i++)
        {
            yield return arrays.GetValue(i);
        }
    }

    public static System.Collections.IEnumerable ienumPoses()
    {
        System.Array arrays = System.Enum.GetValues(typeof(Pose));
        int len = arrays.Length;
        for (int i = 0; i < len; i++)
        {
            yield return arrays.GetValue(i);
        }
    }

    /// <summary>
    /// Unlike labelsToPoses, this keeps duplicates and runs lazily, logging each label as
    /// enumeration reaches it.
    /// </summary>
    public static System.Collections.IEnumerable ienumPoses(List<PoseLabel> labels){
        foreach(var label in labels){
            var poses = Linker.labelToPoses(label);
            Utils.log($"label: {label}, poses: {Utils.listToString(poses)}");
            foreach(var pose in poses){
                yield return pose;
	    }
	}
    }
}
