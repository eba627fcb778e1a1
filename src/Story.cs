/*
 * Plays a story's list of games in order, switching the view between Single, Choice and Anime
 * stages. OnEnable loads the story config and resets index to -1, and frontCover invokes the
 * static onNextStage after one second. The listener added in Awake then advances index, stores the
 * current game in the static game field, prepares per-game data and starts the stage that matches
 * its type. When index runs past the last game, the view returns to the home page. gm holds the
 * last started game, so OnDisable can remove its listener.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
public class Story : MonoBehaviour {
    public GameObject single;
    public GameObject choice;
    public Sprite transition_image;
    
    /// <summary>
    /// Static, so any code can advance the story by invoking it; each invocation moves to the next
    /// game.
    /// </summary>
    [HideInInspector] static public UnityEvent onNextStage = new UnityEvent();

    GameManager gm;
    StoryConfig story_config;

    List<GameStruct> games;
    [HideInInspector] public static GameStruct game;
    int n_game;
    int index;
    void Awake() {
        // Every stage type is switched off before the next game starts, whatever the previous game
        // was, so only the new stage is switched on.
        onNextStage.AddListener(() => {
            View.onChangeSprite.Invoke(EView.Background, transition_image);
            stopSingle();
            stopChoice();
            stopAnime();
            index++;
            if (index < n_game) {
                game = games[index];
                // Scores start at 0 only for non-Anime games, and an existing score under the same
                // config name is kept.
                if (game.game_type != GameType.Anime && !GameProject.game_scores.ContainsKey(game.config_name)) {
                    GameProject.game_scores.Add(game.config_name, 0);
                }
                customizeData();
                switch (game.game_type) {
                    case GameType.Single:
                        startSingle();
                        break;
                    case GameType.Choice:
                        startChoice();
                        break;
                    case GameType.Anime:
                        startAnime();
                        break;
                }
            } else {
                View.onBackToHomePage.Invoke();
            }
        });
    }

    void Start() {

    }

    void OnEnable() {
        // Set to -1 so the first onNextStage, from frontCover, moves to game 0.
        index = -1;
        Utils.log("GameProject.getConfigName: " + GameProject.getConfigName());
        story_config = StoryConfig.load(GameProject.getConfigName());
        games = story_config.getGames();
        n_game = games.Count;

        StartCoroutine(frontCover());
    }

    void Update() {
        if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.Q)) {
            Application.Quit();
        }
    }

    void OnDisable() {
        if (gm != null) {
            gm.removeListener();
        }
    }

    public void addListener() {

    }

    public void removeListener() {

    }

    /// <summary>
    /// game is set only by the onNextStage listener, so these getters need at least one stage to
    /// have started.
    /// </summary>
    public static string getConfigName() {
        return game.config_name;
    }

    public static string getGameName() {
        return game.game_name;
    }

    public static string getFilePath() {
        return game.file_path;
    }

    IEnumerator frontCover() {
        yield return Utils.timeBuffer(1f);
        Utils.log("End of frontCover");
        onNextStage.Invoke();
    }

    void startSingle() {
        View.onSwitchGame.Invoke(GameType.Single, "on");
        // gm keeps the last started game so OnDisable can remove its listener; Anime stages leave
        // it unchanged.
        gm = single.GetComponent<SingleGame>();
        gm.addListener();
    }

    void stopSingle() {
        View.onSwitchGame.Invoke(GameType.Single, "off");
    }

    void startChoice() {
        View.onSwitchGame.Invoke(GameType.Choice, "on");
        gm = choice.GetComponent<ChoiceGame>();
        gm.addListener();
    }

    void stopChoice() {
        View.onSwitchGame.Invoke(GameType.Choice, "off");
    }

    void startAnime() {
        View.onAnime.Invoke(game.file_path);
    }

    void stopAnime() {
        View.onSwitchGame.Invoke(GameType.Anime, "off");
    }

    /// <summary>
    /// Replaces the static CustomizationData dictionaries for three named configs; any other config
    /// leaves the existing values in place. The two RedHat configs differ only in max, 5 against 9.
    /// </summary>
    void customizeData() {
        switch (game.config_name) {
            case "G3S0C1_RedHat1":
                CustomizationData.game_int = new Dictionary<string, int>() {
                    { "target" , 0 },
                    { "answer", 0 },
                    { "left", 0 },
                    { "right", 0 },
                    { "min", 3 },
                    { "max", 5 }
                };

                CustomizationData.game_label = new Dictionary<string, PoseLabel>() {
                    { "correct", PoseLabel.None },
                    { "wrong", PoseLabel.None }
                };

                foreach (string key in CustomizationData.game_int.Keys) {
                    Utils.log($"game_int[{key}] = {CustomizationData.game_int[key]}");
                }

                foreach (string key in CustomizationData.game_label.Keys) {
                    Utils.log($"game_label[{key}] = {CustomizationData.game_label[key]}");
                }

                break;
            case "G3S0C1_RedHat2":
                CustomizationData.game_int = new Dictionary<string, int>() {
                    { "target" , 0 },
                    { "answer", 0 },
                    { "left", 0 },
                    { "right", 0 },
                    { "min", 3 },
                    { "max", 9 }
                };

                CustomizationData.game_label = new Dictionary<string, PoseLabel>() {
                    { "correct", PoseLabel.None },
                    { "wrong", PoseLabel.None }
                };

                foreach (string key in CustomizationData.game_int.Keys) {
                    Utils.log($"game_int[{key}] = {CustomizationData.game_int[key]}");
                }

                foreach (string key in CustomizationData.game_label.Keys) {
                    Utils.log($"game_label[{key}] = {CustomizationData.game_label[key]}");
                }
                break;
            case "G3S3C2_SnowWhite2":
                CustomizationData.game_int = new Dictionary<string, int>() {
                    { "last_number", -1 }
                };

                CustomizationData.game_label = new Dictionary<string, PoseLabel>() {
                    { "correct", PoseLabel.None },
                    { "wrong", PoseLabel.None }
                };

                break;
            default:
                Utils.log($"{game.config_name} 不需要客製化變數");
                break;
        }
    }
}
