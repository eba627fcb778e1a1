/// <summary>
/// Callback delegate types taking an int, nothing, or a Player.
/// </summary>
public delegate void IntegerEventDelegate(int val);
public delegate void VoidEventDelegate();

public delegate void DetectDelegate(Player player);
