/*
 * Relays loading and saving between the story list and the config editor by config name. A load
 * through the static onLoadGame stores the name and fills config_editor; the save button raises
 * ConfigEditor.onSaveGameConfig with that name, then hides this panel and shows the story panel.
 */
using UnityEngine;
using UnityEngine.UI;


using UnityEngine.Video;
using UnityAsync;

public class GamePanel : ModeGamePanel {

    static public StringEvent onLoadGame = new StringEvent();

    string game_config_name = "";

    public GameObject story_panel_obj;
    public GameObject game_panel_obj;

    public ConfigEditor config_editor;

    public Button save_btn;

    UnityEngine.Events.UnityAction<string> load_listener;

    void Start(){
        onLoadGame.AddListener(load_listener = (string config)=>{
            ("onLoadGame | config: " + config).log();
            game_config_name = config;
            config_editor.onLoadGameConfig(config);
            "After ConfigEditor.onLoadGameConfig".log();
        });

        save_btn.onClick.AddListener(()=>{
            save();
            game_panel_obj.SetActive(false);
            story_panel_obj.SetActive(true);
        });
    }

    void OnDestroy(){
        onLoadGame.RemoveListener(load_listener);
    }

    void save(){
        ConfigEditor.onSaveGameConfig.Invoke(game_config_name);
    }
}
