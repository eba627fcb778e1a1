/// <summary>
/// Scene kinds: motionless, or tied to the X, Y or Z axis.
/// </summary>
public enum SceneType { Motionless, XAxis, YAxis, ZAxis }
