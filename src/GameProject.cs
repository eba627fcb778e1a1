/*
 * Runs the story sequence. startProject reads the project config into the story list, then waits
 * until both DetectManager and PlayerManager report ready before raising the static
 * onReadyToStartStory. The listener added in Start copies stories[index] into the static story,
 * which getConfigName exposes, and switches the game framework view on; nothing happens once index
 * reaches the story count. Each later enable repeats the load and the wait, while game_scores and
 * index persist as static state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LZ4Sharp;
using nuitrack;
using UnityAsync;

public class GameProject : MonoBehaviour {
    private ProjectConfig project;
    private List<StoryStruct> stories;
    private static StoryStruct story;
    private int n_stage;
    public static int index = 0;
    
    [HideInInspector] public static Dictionary<string, int> game_scores = new Dictionary<string, int>();
    [HideInInspector] public static UnityEvent onReadyToStartStory = new UnityEvent();
    private UnityAction start_story_listener;
    
    //  Start is called before the first frame update
    void Start() {
        // The listener is kept in a field so OnDestroy can remove this exact delegate from the
        // static event.
        onReadyToStartStory.AddListener(start_story_listener = ()=>{
            Utils.log($"開始故事: {index}");
            // index is static and is not advanced here, so the same story is picked until other
            // code changes it.
            if (index < n_stage) {
                story = stories[index];
                startStory();
            }
        });

        startProject();
    }


    // Update is called once per frame
    void Update() {
    }


    private void OnEnable() {
        // The first enable is launched by Start (startProject), once its listener is added.
        if (project == null) return;
        loadConfig();
        play();
    }


    private void OnDisable() {
    }


    private void OnDestroy() {
        onReadyToStartStory.RemoveListener(start_story_listener);
    }


    private async Task startProject() {
        await loadConfig();
        await play();
    }


    private async Task loadConfig() {
        /* 讀取 ini 檔案 */
        project = ProjectConfig.load();
        stories = project.getStories();
        n_stage = stories.Count;

        await new WaitForSecondsRealtime(Time.deltaTime);
    }


    private async Task play() {
        // Waits one real-time frame interval per check, so it is unaffected by time scale.
        while (!DetectManager.is_ready || !PlayerManager.is_ready) {
            await new WaitForSecondsRealtime(Time.deltaTime);
        }
        onReadyToStartStory.Invoke();
    }


    public static string getConfigName() {
        return story.config_name;
    }


    private void startStory() {
        View.onSwitchGameFramework.Invoke("on");
    }


    private void startMap() {
    }


    private void stopMap() {
    }


    public static int scoreToStars(float score) {
        // Above 2/3 gives 3 stars, above 1/3 gives 2, otherwise 1; a score of exactly 2/3 gives 2.
        if (score > 2f/3f) {
            return 3;
        } else if (score > 1f/3f) {
            return 2;
        } else {
            return 1;
        }
    }
}
