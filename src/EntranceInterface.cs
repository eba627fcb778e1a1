/*
 * Fills the entrance screen's class, user and story dropdowns and acts on the OK button. Classes
 * and users are read once in Start from the folders and files under the school's PlayerData
 * directory. Stories come from the project config and are rebuilt on every OnEnable, with their
 * background images loaded asynchronously into story_image_dict. OK copies the chosen class and
 * user into ConfigData and then opens either the editor or the game. OnDisable releases the loaded
 * images so the next OnEnable can load them afresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;

public class EntranceInterface : MonoBehaviour
{
    public static UnityEvent onSignInClicked = new UnityEvent();
    public static UnityEvent onSignIn = new UnityEvent();

    public Dropdown select_class;
    public Text class_label;
    public Dropdown select_user;
    public Text user_label;
    public Dropdown select_story;
    public Text story_label;
    private List<StoryStruct> stories;
    public Sprite default_image;
    /// <summary>
    /// Maps each story name to its background sprite. Entries start as default_image and are
    /// replaced as loadStoryImages finishes each load, without being awaited.
    /// </summary>
    private Dictionary<string, Sprite> story_image_dict = new Dictionary<string, Sprite>();
    private UnityEvent onStoryImagesLoaded = new UnityEvent();
    public Button ok_button;

    private Dictionary<string, List<string>> class_users;

    void OnEnable()
    {
        // OnEnable runs before Start, so on first enable the story listener is not yet attached
        // and resetting the dropdown value fires nothing.
        initStoryDropdown();
    }

    void OnDisable()
    {
        // Use default image instead of dynamically loaded images.
        View.onChangeSprite.Invoke(EView.Background, default_image);

        // Destroy instatiated images and unused resources.
        foreach (Sprite sprite in story_image_dict.Values)
        {
            // The background is switched to default_image first so it never shows a sprite
            // destroyed here. default_image itself is skipped because loadStoryImages did not
            // create it.
            if (sprite == default_image)
                continue;
            Destroy(sprite.texture);
            Destroy(sprite);
        }
        story_image_dict.Clear();
        Resources.UnloadUnusedAssets();
    }

    void Start()
    {
        initClassUsers();

        select_class.onValueChanged.AddListener((int item) =>
        {
            // Index 0 is the placeholder, whose text normally matches no class folder, so the user
            // list then holds only its own placeholder.
            class_label.text = select_class.options[item].text;

            //Clear the old options of the Dropdown menu
            select_user.options = new List<Dropdown.OptionData>();

            select_user.options.Add(new Dropdown.OptionData("=== 選擇使用者 ==="));
            if (class_users.ContainsKey(class_label.text))
            {
                foreach (string key in class_users[class_label.text])
                {
                    select_user.options.Add(new Dropdown.OptionData(key));
                }
            }

            //Update the Currently Selected Dropdown menu items 
            select_user.RefreshShownValue();
        });

        select_user.onValueChanged.AddListener((int item) => {
            user_label.text = select_user.options[item].text;
        });

        select_story.onValueChanged.AddListener((int item) => {
            story_label.text = select_story.options[item].text;
            // Option 0 is the placeholder, so GameProject.index becomes -1 for no story and 0 for
            // the first story; for example, picking option 3 gives 2.
            GameProject.index = item - 1;
            if (item == 0)
            {
                View.onChangeSprite.Invoke(EView.Background, default_image);
            }
            else
            {
                // If this story's image is still loading, the entry holds default_image, and the
                // background is not updated when the load completes.
                View.onChangeSprite.Invoke(EView.Background, story_image_dict[select_story.options[item].text]);
            }
        });

        ok_button.onClick.AddListener(() => {
            ConfigData.class_code = class_label.text;
            ConfigData.user_id = user_label.text;
            // The designer check comes first, so the hidden login opens the editor whether or not
            // a story is chosen. Everyone else needs a GameProject.index of 0 or more.
            if (isDesigner())
            {
                View.onEdit.Invoke(true);
            }
            else if (GameProject.index >= 0) 
            {
                View.onSignIn.Invoke(); 
            }
            else
            {
                Utils.warn("尚未選擇故事");
            }
        });
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Application.Quit();
            }
        }
    }

    private void initClassUsers()
    {
        Utils.log("");
        class_users = new Dictionary<string, List<string>>();

        // The path is StreamingAssets/PlayerData/<area_code>/<school_code>. When it is missing, it
        // is created and the class dropdown keeps the options it already had.
        string school_path = Path.Combine(Application.streamingAssetsPath, "PlayerData", ConfigData.area_code, ConfigData.school_code);
        if (!Directory.Exists(school_path))
        {
            Directory.CreateDirectory(school_path);
            select_class.RefreshShownValue();
            return;
        }
        string[] class_paths = Directory.GetDirectories(school_path);
        foreach (string class_path in class_paths)
        {
            DirectoryInfo class_dir = new DirectoryInfo(class_path);
            class_users.Add(class_dir.Name, new List<string>());
            string[] user_files = Directory.GetFiles(class_path);
            foreach (string user_file in user_files)
            {
                // Only file names with exactly one dot count as users, keyed by the part before
                // the dot. For example, "u01.json" gives "u01", while "a.b.json" or a name with no
                // dot is skipped.
                string[] temps = new FileInfo(user_file).Name.Split('.');
                if (temps.Length != 2)
                    continue;
                class_users[class_dir.Name].Add(temps[0]);
            }
            Utils.log("class: " + class_dir.Name + " -> " + Utils.listToString(class_users[class_dir.Name]));
        }

        select_class.options = new List<Dropdown.OptionData>();
        select_class.options.Add(new Dropdown.OptionData("=== 選擇班級 ==="));
        foreach(string key in class_users.Keys)
        {
            select_class.options.Add(new Dropdown.OptionData(key));
        }
        select_class.RefreshShownValue();
    }

    private void initStoryDropdown()
    {
        ProjectConfig project = ProjectConfig.load();
        stories = project.getStories();
        story_image_dict = new Dictionary<string, Sprite>();

        //Clear the old options of the Dropdown menu
        select_story.options = new List<Dropdown.OptionData>();
        select_story.options.Add(new Dropdown.OptionData("=== 選擇故事 ==="));
        foreach (StoryStruct story in stories)
        {
            story_image_dict.Add(story.story_name, default_image);
            select_story.options.Add(new Dropdown.OptionData(story.story_name));
        }
        loadStoryImages();
        //Select the first option of the Dropdown menu by default
        select_story.value = 0;
        select_story.RefreshShownValue();
        story_label.text = select_story.options[select_story.value].text;
        GameProject.index = select_story.value - 1;
    }

    async private void loadStoryImages()
    {
        foreach (StoryStruct story in stories)
        {
            // Load image
            if (story.image_path != null && story.image_path != "")
            {
                Sprite img = await ImageLoader.loadSprite(story.image_path, story.image_size);
                story_image_dict[story.story_name] = img;
            }
        }
    }

    private bool isDesigner()
    {
        // Compares against one fixed class code and user id pair, case-sensitively; a match is
        // what the OK button treats as the hidden login.
        return ConfigData.class_code.Equals("zebra") && ConfigData.user_id.Equals("9527");
    }
}
