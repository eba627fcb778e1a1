/*
 * Edits one story: a list of game entries, each a GameEditor child of game_container, mirrored by
 * game_dict keyed on the child's config name. Loading goes through the static onLoadStory event,
 * which rebuilds both the list and the dictionary from StoryConfig; child editors report edits,
 * edit requests and removals back through the other static events. Saving walks the children in
 * display order, looks each up in game_dict, and writes a StoryConfig under the current story name
 * before returning to the project panel. Every add and remove updates both the children and the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityAsync;
using System.Runtime.CompilerServices;
using System;
using System.Threading.Tasks;

public class StoryPanel : ModeGamePanel
{
    /*
     * 关卡编辑面板
     */
    public GameObject project_panel_obj;

    public GameObject story_panel_obj;
    public GameObject game_panel_obj;

    // story level
    public Button add_game_btn;
    float game_cell_y = 300;
    float game_spacing_y = 10;
    public GameObject game_container;
    public GameObject game_prefab;
    public Button save_btn;

    [HideInInspector]
    public static Array game_type_array;
    [HideInInspector]
    public static Array scene_type_array;

    private string story_config_name = "";

    private Dictionary<string, GameStruct> game_dict;

    public static StringEvent onLoadStory = new StringEvent();
    public static S3Event onParamChanged = new S3Event();
    public static StringEvent onEdit = new StringEvent();
    public static StringEvent onGameRemoveBtnClicked = new StringEvent();
    /// <summary>
    /// Listeners are kept in fields so OnDestroy can remove the very delegate instances that Start
    /// added.
    /// </summary>
    private UnityEngine.Events.UnityAction<string> load_listener, edit_listener, remove_listener;
    private UnityEngine.Events.UnityAction<string, string, string> param_listener;

    // Start is called before the first frame update
    void Start()
    {
        // Filled with every value of each enum when Start runs.
        game_type_array = Enum.GetValues(typeof(GameType));
        scene_type_array = Enum.GetValues(typeof(SceneType));

        onLoadStory.AddListener(load_listener = (string config_name) =>
        {
            Utils.log("onLoadStory | story_config_name: " + story_config_name + ", config_name: " + config_name);
            // A repeated load for the story already shown is ignored, so unsaved edits in
            // game_dict survive it.
            if (!story_config_name.Equals(config_name))
            {
                story_config_name = config_name;
                initStory(config_name);
            }
        });

        add_game_btn.onClick.AddListener(() =>
        {
            // The timestamp, down to ten-thousandths of a second, is both the dictionary key and
            // the child's name; two adds in the same tick would make Add throw on the duplicate
            // key.
            string config_name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
     
            GameStruct game = new GameStruct
            {
                config_name = config_name,
                game_type = GameType.Anime,
            };

            game_dict.Add(config_name, game);
            addItem(game_container, game_prefab, game_spacing_y, config_name);
        });


        /*
         * 删除关卡
         */
        onGameRemoveBtnClicked.AddListener(remove_listener = (string config) =>
        {
            game_dict.Remove(config);

            removeItem(game_container, config, game_spacing_y);
        });

        // Values arrive as strings; key "game" is parsed with Enum.Parse, which throws if the text
        // names no GameType, and any other unlisted key changes nothing.
        onParamChanged.AddListener(param_listener = (config, key, value) =>
        {
            // key -> game_name, config_name, game, file_path
            GameStruct game = game_dict[config];

            switch (key)
            {
                case "name":
                    game.game_name = value;
                    break;
                case "game":
                    game.game_type = (GameType)Enum.Parse(typeof(GameType), value);
                    break;
                case "anime":
                    game.file_path = value;
                    break;

            }

            // Writing game back under the same key keeps the change whether GameStruct is a value
            // or a reference type.
            game_dict[config] = game;
        });


        onEdit.AddListener(edit_listener = (config) =>
        {
            Utils.log("StoryPanel -> GamePanel | edit: " + config);

            //  *** 如果是"单选"游戏关卡，初始化一个关卡（关卡配置文件+关卡文件）,如果是"选择"题目，初始化一个 Choice 关卡（关卡配置文件+关卡文件）
            GameStruct game = game_dict[config];
            Utils.log(string.Format("game_type: {0}", game.game_type));

            // Only Single and Choice games get their type stored in the GameConfigRecorder for
            // this config before the game panel opens.
            if (game.game_type == GameType.Single | game.game_type == GameType.Choice)
            {
                GameConfigRecorder recorder = GameConfigRecorder.load(config);
                recorder.game_type = game.game_type;
                recorder.save(config);
            }

            game_panel_obj.SetActive(true);
            GamePanel.onLoadGame.Invoke(config);
            story_panel_obj.SetActive(false);
        });

        /*
         * 保存当前的 story config
         */
        save_btn.onClick.AddListener(() =>
        {
            save();
            story_panel_obj.SetActive(false);
            project_panel_obj.SetActive(true);
        });
    }

    // The events are static: a destroyed panel takes its listeners off them.
    void OnDestroy()
    {
        onLoadStory.RemoveListener(load_listener);
        onGameRemoveBtnClicked.RemoveListener(remove_listener);
        onParamChanged.RemoveListener(param_listener);
        onEdit.RemoveListener(edit_listener);
    }

    /*
     * 初始化或加载 story
     */
    async Task initStory(string config_name)
    {
        // Existing editors are cleared before the dictionary is replaced, so no child is left
        // without a matching entry.
        removeChildren(game_container);
        Utils.log("initStory. config_name: " + config_name);

        // 结构体数组 - 读取该 story
        StoryConfig story = StoryConfig.load(config_name);

        game_dict = new Dictionary<string, GameStruct>();
        List<GameStruct> games = story.getGames();
        for (int i = 0; i < games.Count; i++)
        {
            // Dictionary.Add throws if the story file holds two games with the same config_name.
            game_dict.Add(games[i].config_name, games[i]);
            loadGame(games[i]);
        }

        /*
         * 更新布局
         */
        await new WaitForSecondsRealtime(Time.deltaTime);
    }

    void loadGame(GameStruct game)
    {
        Utils.log("config_name: " + game.config_name);
        // The child is named by config_name, which is how save later finds its entry in game_dict.
        GameObject go = addItem(game_container, game_prefab, game_spacing_y, game.config_name);
        GameEditor editor = go.GetComponent<GameEditor>();
        editor.setGameEditor(game);
        Utils.log(string.Format("ge -> game_type: {0}, val: {1}, value: {2}", game.game_type, (int)game.game_type, editor.game_type.value));
    }

    void save()
    {
        // Until onLoadStory has set a story name, save writes nothing.
        if (!story_config_name.Equals(""))
        {
            // 待写入文件的 children 数据

            int count = game_container.transform.childCount;
            List<GameStruct> child_results = new List<GameStruct>();
            // Children are read in hierarchy order, so the saved list follows the on-screen order
            // rather than dictionary order.
            for (int i = 0; i < count; i++)
            {
                string child_name = game_container.transform.GetChild(i).gameObject.name;

                // (已知 config_name) 目标： 构造 game：config_name(已知), game_type(已知), customization(none), game_name(已知), file_path(已知)

                GameStruct game = game_dict[child_name];
                // Each saved game has its customization reset to None; the other fields are copied
                // from the dictionary entry.
                GameStruct child_result = new GameStruct
                {
                    config_name = game.config_name,
                    game_type = game.game_type,
                    customization = Customization.None,
                    game_name = game.game_name,
                    file_path = game.file_path,
                };

                child_results.Add(child_result);
            }


            StoryConfig story = new StoryConfig(child_results);

            story.save(story_config_name);
        }
    }

    void printGameDict()
    {
        Utils.log(string.Format("Game Dict Count: {0}", game_dict.Count));
        foreach (KeyValuePair<string, GameStruct> kv in game_dict)
        {
            Utils.log("Game Dict: " + kv.Key + " - " + kv.Value.game_name);
        }
    }
}
