/// <summary>
/// Detection mode: none, training or testing.
/// </summary>
public enum DetectMode { None, Training, Testing }
