/*
 * Edits one entry of the story list, keyed by its GameObject name, and reports changes through
 * StoryPanel's static events. Choosing a non-Anime type also writes that type into the config
 * stored under the same name, while Anime shows the video path row instead. The picker acts only
 * for Anime and the edit button only for other types; setGameEditor fills the controls from a
 * GameStruct.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using UnityCanvas;

public class GameEditor : MonoBehaviour {

    public InputField game_name_input;
    public Dropdown game_type;
    public Button select_anime_btn;
    public InputField anime_inf;
    FileUnit anime_fu;
    public Button editor_btn;
    public Button remove_btn;

    void Start(){

        game_type.options = new List<Dropdown.OptionData>();
        for(int i=0; i<StoryPanel.game_type_array.Length; i++){
            game_type.options.Add(new Dropdown.OptionData(StoryPanel.game_type_array.GetValue(i).ToString()));
        }

        game_name_input.onValueChanged.AddListener((string game_name)=>{
            StoryPanel.onParamChanged.Invoke(gameObject.name, "name", game_name);
        });

        game_type.onValueChanged.AddListener((int index)=>{
            // Casts the index straight to the enum, so option i, filled from game_type_array, must
            // hold the GameType whose value is i.
            GameType _game_type = (GameType)game_type.value;
            
            if(_game_type != GameType.Anime){
                // Loads, changes and saves at once, so the stored config follows the dropdown
                // before the config editor opens.
                GameConfigRecorder recorder_ = GameConfigRecorder.load(gameObject.name);
                recorder_.game_type = _game_type;
                recorder_.save(gameObject.name);
                anime_inf.transform.parent.gameObject.SetActive(false);
            } else {
                anime_inf.transform.parent.gameObject.SetActive(true);
            }

            StoryPanel.onParamChanged.Invoke(gameObject.name, "game", $"{_game_type}");
            $"game_type: {_game_type}".log();
        });

        // Built here only if setGameEditor has not already created one.
        if(anime_fu == null){
            anime_fu = new FileUnit(select_anime_btn, anime_inf);
        }
        
        select_anime_btn.onClick.AddListener(()=>{
            if(game_type.value == (int)GameType.Anime){
                string path = FileDialog.GetVideoPath("avi,flv,wmv,mp4,mov");
                anime_fu.setPath(path);
                StoryPanel.onParamChanged.Invoke(gameObject.name, "anime", path);
            }
        });

        editor_btn.onClick.AddListener(()=>{
            if(game_type.value != (int)GameType.Anime){
                StoryPanel.onEdit.Invoke(gameObject.name);
            }
        });

        remove_btn.onClick.AddListener(()=>{
            StoryPanel.onGameRemoveBtnClicked.Invoke(gameObject.name);
        });
    }

    public void setGameEditor(GameStruct game){
        game_name_input.text = game.game_name;
        // Changing value after Start fires the listener, which for a non-Anime type saves that
        // type into the stored config again.
        game_type.value = (int)game.game_type;
        if(game.game_type == GameType.Anime){
            anime_fu = new FileUnit(select_anime_btn, anime_inf);
            anime_fu.setPath(game.file_path);
            anime_inf.transform.parent.gameObject.SetActive(true);
        } else {
            anime_inf.transform.parent.gameObject.SetActive(false);
        }
    }

}
