/*
 * Static lookup tables that map each GameError and EditorError value to its message text, filled
 * once by the static constructor before the class is first used.
 */
using System.Collections.Generic;

public static class Errors
{
    public static Dictionary<GameError, string> game_error_msg_dict;

    public static Dictionary<EditorError, string> editor_error_msg_dict;

    static Errors()
    {
        game_error_msg_dict = new Dictionary<GameError, string>();
        game_error_msg_dict.Add(GameError.NoBackgoundImage, "001沒有設置背景圖片");
        game_error_msg_dict.Add(GameError.NoKeys, "002沒有設置題目圖片");

        editor_error_msg_dict = new Dictionary<EditorError, string>();
        editor_error_msg_dict.Add(EditorError.InvalidPath, "temptemp");
    }
}
