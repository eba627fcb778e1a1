/// <summary>
/// Error categories, each with its own enum of specific errors; ErrorStruct records only the
/// category.
/// </summary>
public enum ErrorSection { EditorError, GameError, OtherError }

public enum EditorError { InvalidPath }

public enum GameError { NoBackgoundImage, NoKeys }

public enum OtherError { DirectoryNotFound }

public struct ErrorStruct
{
    public ErrorSection errorSection;
}
