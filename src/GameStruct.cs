/// <summary>
/// Game settings enums, and a struct holding a game's config name, type, customization, name and
/// file path.
/// </summary>
public enum GameType { Anime, Single, Choice }

public enum Gender { Girl, Boy }

public enum Customization { None, MemoryStrategy, BacktoStone }


public struct GameStruct
{
    public string config_name;
    public GameType game_type;
    public Customization customization;
    public string game_name, file_path;
}
