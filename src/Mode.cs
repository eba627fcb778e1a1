/// <summary>
/// Two operating modes, Create and Test.
/// </summary>
public enum Mode { Create, Test }
