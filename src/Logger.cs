/// <summary>
/// Provides a static LogToFile method whose empty body performs no action.
/// </summary>
public class Logger {
    public static void LogToFile(string content)
    {
    }
}
