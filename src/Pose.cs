/*
 * Poses to recognize, with left and right variants, and pose labels that carry display text in
 * Description attributes.
 */
using System.ComponentModel;

public enum Pose{ Jump,Run,HopLeft,HopRight,CrossJumpLeft,CrossJumpRight,RaiseTwoHands,Squat,VerticalWave,WaveLeft,WaveRight,StrikeLeft,StrikeRight,KickLeft,KickRight,DribbleLeft,DribbleRight ,None}
/// <summary>
/// PoseLabel has no left and right variants, so its integer values differ from Pose after Run;
/// convert between the two by name, not by cast.
/// </summary>
public enum PoseLabel{
	[Description("雙腳跳")] Jump,
	[Description("跑")] Run,
	[Description("單腳跳")] Hop,
	[Description("跨跳")] CrossJump,
	[Description("伸展")] RaiseTwoHands,
	[Description("蹲")] Squat,
	[Description("揮動(垂直)")] VerticalWave,
	[Description("扭轉(水平)")] Wave,
	[Description("打擊")] Strike,
	[Description("踢")] Kick,
	[Description("運球")] Dribble,
    [Description("None")] None
}
