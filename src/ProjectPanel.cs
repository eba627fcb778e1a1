/*
 * Holds the project's list of stories: it loads them from ProjectConfig on Start, shows one
 * story_prefab item per story and keeps story_dict keyed by each item's GameObject name. Static
 * events let story items report removal, edits and changed parameters; an edit switches to the
 * story panel and asks it to load that story. The save button writes the stories in container
 * order back to ProjectConfig, tells View that editing is over and hides the panel.
 */
using System.Collections.Generic;
using UnityCanvas;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using System.Threading.Tasks;
using UnityAsync;

public class ProjectPanel : ModeGamePanel
{
    /// <summary>
    /// Carries a story's config name, a parameter key and its new value.
    /// </summary>
    public static S3Event onParamChanged = new S3Event();

    public static StringEvent onEdit = new StringEvent();

    public static StringEvent onStoryRemoveBtnClicked = new StringEvent();

    private UnityAction<string> remove_listener, edit_listener;
    private UnityAction<string, string, string> param_listener;

    private float story_cell_y = 250f;
    private float story_spacing_y = 10f;

    /// <summary>
    /// Keys are config names, which are also the names of the story items in story_container; save
    /// relies on the two staying in step.
    /// </summary>
    private Dictionary<string, StoryStruct> story_dict = new Dictionary<string, StoryStruct>();

    public GameObject project_panel_obj;
    public GameObject story_panel_obj;

    public Button add_story_btn;

    public GameObject story_container;
    public GameObject story_prefab;

    public Button save_btn;
    // Start is called before the first frame update
    void Start()
    {
        // Not awaited: the loading before initProject's first await runs here at once, and the
        // wait after it does not hold up Start.
        initProject();

        add_story_btn.onClick.AddListener(delegate ()
        {
            String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff");

            StoryStruct story = new StoryStruct();
            story.config_name = config_name;

            // Dictionary.Add throws if two stories get the same timestamp name.
            story_dict.Add(config_name, story);

            addItem(story_container, story_prefab, story_spacing_y, config_name);
        });

        onStoryRemoveBtnClicked.AddListener(remove_listener = delegate (string config)
        {
            story_dict.Remove(config);
            // The dictionary entry goes at once; the item and the container size follow a frame
            // later.
            removeItem(story_container, config, story_spacing_y);
        });


        // ProjectPanel -> StoryPanel
        onEdit.AddListener(edit_listener = delegate (string config)
        {
            Utils.log("ProjectPanel -> StoryPanel | edit: " + config);
            story_panel_obj.SetActive(true);
            project_panel_obj.SetActive(false);
            // Get config using config_name and load it onlt to story panel
            StoryPanel.onLoadStory.Invoke(config);
        });

        // We need to give actual value to the dict
        onParamChanged.AddListener(param_listener = delegate (string config, string key, string value)
        {
            // An unknown config name throws KeyNotFoundException; keys other than story and image
            // leave the entry unchanged.
            StoryStruct story_struct = story_dict[config];
            switch (key)
            {
                case "story":
                    story_struct.story_name = value;
                    break;
                case "image":
                    story_struct.image_path = value;
                    story_struct.image_size = ImageLoader.formatImageSize(value);
                    break;
            }
            // The changed copy is stored back under the same key.
            story_dict[config] = story_struct;
            checkGameProjectStage(story_dict[config]);
        });

        save_btn.onClick.AddListener(delegate ()
        {
            // Saving happens before the panel is deactivated.
            this.save();
            gameObject.SetActive(false);
        });
    }

    // The events are static: a destroyed panel takes its listeners off them.
    void OnDestroy()
    {
        onStoryRemoveBtnClicked.RemoveListener(remove_listener);
        onEdit.RemoveListener(edit_listener);
        onParamChanged.RemoveListener(param_listener);
    }

    // 这个加载一次就行了, 之后从内存中加载
    private async Task initProject()
    {
        // A missing or unreadable config leaves the project without stories.
        List<StoryStruct> story_list = ProjectConfig.load()?.getStories() ?? new List<StoryStruct>();
        // Replaces the dictionary built by the field initializer, so loading starts from no
        // stories.
        story_dict = new Dictionary<string, StoryStruct>();

        for (int i = 0; i < story_list.Count; i++)
        {
            // A repeated config name in the saved list makes Dictionary.Add throw.
            story_dict.Add(story_list[i].config_name, story_list[i]);
            loadStory(story_list[i]);
        }
        // Waits about one frame's duration in real time, unaffected by timeScale.
        await new WaitForSecondsRealtime(Time.deltaTime);
    }

    private void loadStory(StoryStruct story)
    {
        GameObject story_obj = addItem(story_container, story_prefab, story_spacing_y, story.config_name);
        StroyEditor story_editor = story_obj.GetComponent<StroyEditor>();

        story_editor.setStroyEditor(story);
    }


    private void save()
    {
        int stroy_num = story_container.transform.childCount;


        List<StoryStruct> story_list = new List<StoryStruct>();
        // Iterating children rather than the dictionary saves stories in their on-screen order;
        // every child name must be a key in story_dict.
        for (int i = 0; i < stroy_num; i++)
        {
            string config_name = story_container.transform.GetChild(i).gameObject.name;
            StoryStruct story = story_dict[config_name];
            // Only the four fields listed here are copied into the saved entries.
            StoryStruct story_config = new StoryStruct
            {
                config_name = story.config_name,
                story_name = story.story_name,
                image_path = story.image_path,
                image_size = story.image_size
            };
            story_list.Add(story_config);
        }
        ProjectConfig pconf = new ProjectConfig(story_list);
        pconf.save();

        // ViewModel -> View, 
        View.onEdit.Invoke(false);
    }

    private void checkGameProjectStage(StoryStruct stage)
    {
        Utils.log("config_name: " + stage.config_name);
        Utils.log("story_name: " + stage.story_name);
        Utils.log("image_path: " + stage.image_path);
        Utils.log("image_size: " + stage.image_size);
    }

    private void printStoryDict()
    {
        Utils.log("Story Dict Count: " + story_dict.Count);
        foreach (KeyValuePair<string, StoryStruct> kvp in story_dict)
        {
            Utils.log("Story Dict: " + kvp.Key + " - " + kvp.Value.story_name);
        }
    }
}
