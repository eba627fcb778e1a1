/// <summary>
/// Story settings as strings: config name, story name, image path and image size.
/// </summary>
public struct StoryStruct
{
    public string config_name, story_name, image_path, image_size;
}
