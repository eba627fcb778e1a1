/*
 * Drives one pose game from config load to scoring. OnEnable resets the player, the detect manager
 * and the result sprites, then starts loading the game config. The onConfigLoaded handler
 * installed by addListener then sets background and music, builds the question, wires the detect
 * callbacks through diversion and runs gameStart. diversion either schedules poseTraining, which
 * walks each pose of the question until the player matches it, or goes straight to play; both
 * reach the gamePlaying process only after dm raises onAllResourcesLoaded. gameEnd shows counts
 * and a star rating, waits for the score board to close, resets listeners and advances the story.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LZ4Sharp;
using nuitrack;
using UnityAsync;

public class GameManager : MonoBehaviour {
    //  控制器
    public DetectManager dm;
    public PlayerManager pm;
    public View view;
    public SubView subview;
    public AudioManager am;
    
    //  遊戲過程
    protected GameProcess gamePlaying;
    protected GameProcess afterSelection;
    protected BoolDelegateString judgeSelection;
    protected GameProcess correctFeedback;
    protected GameProcess wrongFeedback;
    protected GameProcess timeIsUpFeedback;
    protected GameProcess afterFeedback;

    //  遊戲進行過程的行為控制
    protected UnityEvent onConfigLoaded = new UnityEvent();
    /// <summary>
    /// Cleared by the SubView.nonBlocking handler that addListener installs.
    /// </summary>
    protected bool is_blocking;
    protected GameConfig config;
    protected Question question;
    public ScoreBoard score_board;
    /// <summary>
    /// Set when gameEnd shows the scores and cleared by the score board close listener added in
    /// Start; gameEnd waits on it.
    /// </summary>
    private bool is_displaying_score_board;

    //  可變更時間限制的值
    protected readonly float MODIFY_BUFFER = ConfigData.MODIFY_BUFFER;
    /// <summary>
    /// The detect_time at which trainingDetect next adjusts the threshold; it is reset to
    /// MODIFY_BUFFER at gameStart and for each training pose, then moved forward by interval_buffer
    /// on each adjustment.
    /// </summary>
    protected float modify_buffer;
    protected float TOTAL_TIME;
    protected float ROUND_TIME;
    protected float NUMBER_TIME;

    //  當前遊戲進行的時間
    protected float total_time;
    protected float round_time;
    protected float number_time;
    protected float delta_time;

    //  遊戲選項
    protected Options options;
    
    //  當前遊戲進行輪數
    protected int ROUND;
    protected int round;
    protected int NUMBER;
    protected int number;
    protected float round_scores;
    protected float buffer_time;
    protected float interval_buffer = .1f;
    protected float detect_time;
    protected bool is_feedbacking = true;
    protected bool to_modify;
    /// <summary>
    /// Set by the match listeners; poseTraining waits on it for each pose.
    /// </summary>
    protected bool matched;
    protected Pose training_pose = Pose.None;
    protected List<Pose> detected_poses;
    protected List<bool> each_round_results;


    //  取得能量總格數
    protected CSharpExpansion.NumList<float> acc_list;
    protected CSharpExpansion.NumList<float> thres_list;
    protected CSharpExpansion.NumList<float> gap_list;


    //  Start is called before the first frame update
    void Start() {
        pm.init(1);

        ScoreBoard.onCloseScoreBoard.AddListener(()=>{
            is_displaying_score_board = false;
        });
    }


    public virtual void OnEnable() {
        Utils.log();

        pm.getPlayer(0).setId(ConfigData.user_id);
        pm.setPosition(0, new Vector3(0f, view.Y_REGULATION, view.Z_POSITION));
        dm.checkListenerNumber();
        dm.debug_gap = new CSharpExpansion.NumList<float>(1);
        dm.debug_thres = new CSharpExpansion.NumList<float>(1);
        dm.initFileId();
        dm.initPlayer();
        options = new Options {
            left = PoseLabel.None,
            right = PoseLabel.None
        };

        View.onSwitchSprite.Invoke(EView.Correct, "off");
        View.onSwitchSprite.Invoke(EView.Wrong, "off");
        View.onSwitchSprite.Invoke(EView.Success, "off");
        View.onSwitchSprite.Invoke(EView.Fail, "off");

        // Not awaited; onConfigLoaded fires when the load completes, and only handlers added
        // through addListener react to it.
        initGameConfig(Story.getConfigName());
    }


    public virtual void OnGUI() {
    }


    // Update is called once per frame
    public virtual void Update() {
        /* 按下 Ctrl + Q 結束應用程式 */
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) {
            if(Input.GetKeyDown(KeyCode.Q)){
                Application.Quit();
            }
        }
    }


    public virtual void OnDisable() {
        Utils.log();
        
        dm.checkListenerNumber();
    }


    /// <summary>
    /// 是否需要動作示範與練習. 依照情況來決定是否動態加入 dm 的 callback
    /// </summary>
    public void diversion(bool need_training = true){
        Utils.log();

        // Training uses its own match callbacks; after poseTraining calls dm.resetListener,
        // prepareGamePlaying installs the play callbacks.
        if (need_training) {
            dm.addOnMatchedListener(onTrainingMatchedListener);
            dm.addOnAllMatchedFinishedListener(onTrainingAllMatchedFinishedListener);
            dm.addOnMatchEndedFinishedListener(onTrainingMatchEndedFinishedListener);

            // Both branches defer their coroutine until dm raises onAllResourcesLoaded, so nothing
            // starts before dm reports its resources ready.
            dm.onAllResourcesLoaded.AddListener(()=>{
                StartCoroutine(poseTraining());
            });
        } else {
            prepareGamePlaying();

            dm.onAllResourcesLoaded.AddListener(()=>{
                StartCoroutine(gamePlaying(""));
            });
        }
    }


    public async Task initGameConfig(string config_name) {
        Utils.log("path: " + config_name);
        config = await GameConfig.load(config_name);
        onConfigLoaded.Invoke();
    }


    public virtual void initQuestion() {
    }


    public IEnumerator gameStart() {
        Utils.log();
        // Reset for each game so the threshold schedule in trainingDetect starts from the
        // configured buffer again.
        modify_buffer = MODIFY_BUFFER;

        TOTAL_TIME = config.total_time;
        ROUND_TIME = config.round_time;
        NUMBER_TIME = config.number_time;

        View.onChangeSprite.Invoke(EView.Correct, config.correct_image);
        View.onChangeSprite.Invoke(EView.Wrong, config.wrong_image);
        View.onChangeSprite.Invoke(EView.Success, config.success_image);
        View.onChangeSprite.Invoke(EView.Fail, config.fail_image);
        
        View.onResetScore.Invoke();

        if (config.is_movable) {
            Utils.log("初始化移動相關變數");
            view.initMoving();
        }

        switch(config.scene_type) {
            case SceneType.XAxis:
                SubView.onSwitchSprite.Invoke(EView.XAxis, "on");
                break;
            case SceneType.YAxis:
                SubView.onSwitchSprite.Invoke(EView.YAxis, "on");
                break;
            case SceneType.ZAxis:
                SubView.onSwitchSprite.Invoke(EView.ZAxis, "on");
                break;
        }

        /* 載入動作比對標準 */
        dm.loadMultiPostures(question.labels);
        yield return new WaitForSeconds(Time.deltaTime);
    }


    /// <summary>
    /// 教學回合, 讓系統協助玩家熟悉動作
    /// </summary>
    public IEnumerator poseTraining() {
        dm.detect_mode = DetectMode.Training;

        /* 設置當前要比對的動作 */
        Utils.log($"question.labels: {question.labels}");
        dm.setDetectingPoses(Linker.labelsToPoses(question.labels));

        /* 依序檢查所有訓練動作 */
        foreach (Pose t_pose in Linker.ienumPoses(question.labels)) {
            Utils.log($"start training {t_pose}");
            /* 初始化變數 */
            training_pose = t_pose;
            matched = false;
            detect_time = 0f;
            modify_buffer = MODIFY_BUFFER;
            foreach (var player in pm.getPlayers()) {
                // Every player is set to the Test stage with the current pose's label as its only
                // target.
                player.writeGameStage(GameStage.Test);
                player.setTargetLabel(new PoseLabel[] {Linker.poseToLabel(training_pose)});
            }

            /* 更新動作相關圖文的提示 */
            dm.resetState(training_pose);
            // The pause after resetState leaves time for the pose hints before recording starts.
            yield return new WaitForSeconds(2f);

            /* 開始記錄 */
            dm.startRecord();
            // trainingDetect becomes dm's detection step; onTrainingMatchedListener sets matched
            // and so ends the wait below.
            dm.setDetectDelegate(trainingDetect);


            /* 偵測輸入動作中與標準動作相符的程度, 執行到動作配對成功 */
            while (!matched) {
                yield return new WaitForSeconds(Time.deltaTime);
            }
            dm.stopRecord(true);
            Utils.log($"Stop record, matched pose {t_pose}");
        }
        yield return new WaitForSeconds(2f);
        // Drops the training callbacks before prepareGamePlaying adds the play ones.
        dm.resetListener();

        prepareGamePlaying();
        StartCoroutine(gamePlaying(""));
    }


    private void prepareGamePlaying() {
        Utils.log();

        dm.detect_mode = DetectMode.Testing;
        dm.addOnMatchedListener(onMatchedListener);
        dm.addOnAllMatchedFinishedListener(onAllMatchedFinishedListener);
        dm.addOnMatchEndedFinishedListener(onMatchEndedFinishedListener);
        dm.checkListenerNumber();
    }


    public IEnumerator gameEnd(GameType game_type) {
        Utils.log();

        switch (config.scene_type) {
            case SceneType.XAxis:
                SubView.onSwitchSprite.Invoke(EView.XAxis, "off");
                break;
            case SceneType.YAxis:
                SubView.onSwitchSprite.Invoke(EView.YAxis, "off");
                break;
            case SceneType.ZAxis:
                SubView.onSwitchSprite.Invoke(EView.ZAxis, "off");
                break;
        }

        /* 結束動畫 */
        am.stop(0);
        am.stop(1);
        // Only the score board close listener from Start clears this, so the loop below waits
        // until the player closes the board.
        is_displaying_score_board = true;
        Player player = pm.getPlayer(0);
        View.onResetScore.Invoke();
        switch (game_type) {
            case GameType.Single:
                // A Single game shows player 0's match count for each question label; a Choice
                // game shows counts for the two option labels.
                for (int i = 0; i < question.labels.Count; i++) {
                    View.onDisplayScore.Invoke(i.ToString(), question.labels[i], player.getLabelCount(question.labels[i]));
                }
                break;
            case GameType.Choice:
                View.onDisplayScore.Invoke("0", options.left, player.getLabelCount(options.left));
                View.onDisplayScore.Invoke("1", options.right, player.getLabelCount(options.right));
                break;
        }

        /* 顯示分數 */
        int stars = GameProject.scoreToStars(round_scores/question.getTotalRound());
        View.onDisplayScore.Invoke(Story.getGameName(), PoseLabel.None, stars);
        GameProject.game_scores[Story.getConfigName()] += stars;
        while (is_displaying_score_board) {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        /* 恢復到最近讀取設定檔時的監聽器數量 */
        dm.resetListener();
        dm.checkListenerNumber();
        pm.resetCountDict();

        /* 關閉遊戲畫面, 並 播放關閉故事訊息 */
        removeListener();
        View.onSwitchGame.Invoke(game_type, "off");
        Story.onNextStage.Invoke();
    }


    /// <summary>
    /// 限制遊戲的時間
    /// </summary>
    public bool withinTimeLimit(bool round_limit = false, bool number_limit = false) {
        // The total limit always applies, and the round and number limits only when asked. For
        // example, total_time 50 under TOTAL_TIME 60 with round_time 12 over ROUND_TIME 10 and
        // round_limit true gives false.
        bool within = total_time < TOTAL_TIME;
        if (round_limit) {
            within &= round_time < ROUND_TIME;
        }
        if (number_limit) {
            within &= number_time < NUMBER_TIME;
        }
        return within;
    }


    /// <summary>
    /// 建立動作確認期, 在此時間中使玩家進行動作, 當偵測到比對到動作時不做特別處理, 直到此期間結束.
    /// </summary>
    public IEnumerator timeBuffer(float time_limit) {
        // Counts with its own local variable, so the buffer_time field is not touched; each step
        // waits about one frame's delta.
        float buffer_time = 0f;
        while (buffer_time < time_limit) {
            buffer_time += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }


    private void trainingDetect(Player player) {
        // Fires once, in the frame whose step crosses modify_buffer, and then moves the target
        // interval_buffer later, so after the first point the threshold is adjusted about every
        // 0.1 s. For example, with modify_buffer 1.0, detect_time 0.99 and a step of 0.02, it
        // fires and the next point is 1.09.
        if (detect_time < modify_buffer && detect_time + Time.deltaTime > modify_buffer) {
            player.modifyThreshold(training_pose, 2, 0f);
            Utils.log($"modify_milli: {modify_buffer}, detect_time: {detect_time:F4}");
            modify_buffer += interval_buffer;
        }
        dm.compareMovement(player, training_pose, 1f);
        detect_time += Time.deltaTime;

        dm.debugAccuracyGap(player, training_pose);
    }


    public void onTrainingMatchedListener(int index) {
        Utils.log($"Player {index} matched.");
        matched = true;

        Player player = pm.getPlayer(index);
        Pose matched_pose = player.getMatchedPose();
        Utils.log($"Player {index} matched pose: {matched_pose}.");
        // The correct sound uses audio channel 1, leaving the background loop on channel 0
        // playing.
        am.modifyVolumn(config.correct_vol, 1);
        am.play(config.correct_music, 1);
        
        dm.debugAccuracyGap(player, matched_pose);
    }

    public void onTrainingAllMatchedFinishedListener() {
    }


    public void onTrainingMatchEndedFinishedListener() {
    }


    /// <summary>
    /// 一般狀態下的偵測方式, 用在 須要在此狀態檢核的時候
    /// </summary>
    public virtual void detectDefault(Player player) {
        // The default step only advances detect_time; it is virtual, so a derived manager can add
        // its own checks.
        detect_time += Time.deltaTime;
    }


    public virtual void onMatchedListener(int index){
        Utils.log($"index: {index}");
        matched = true;
    }


    public void onAllMatchedFinishedListener() {
        Utils.log();
    }


    public void onMatchEndedFinishedListener() {
        Utils.log();
    }

    
    public void addListener() {
        // Starts the whole game flow once the config is loaded; diversion(false) skips the
        // training round.
        onConfigLoaded.AddListener(() => {
            View.onChangeSprite.Invoke(EView.Background, config.background_image);
            am.playOnLoop(config.background_music, 0);
            am.modifyVolumn(config.background_volumn, 0);
            initQuestion();
            diversion(false);
            StartCoroutine(gameStart());
        });

        SubView.nonBlocking.AddListener(() => {
            is_blocking = false;
        });
    }


    public void removeListener() {
        onConfigLoaded.RemoveAllListeners();
        SubView.nonBlocking.RemoveAllListeners();
    }


    protected virtual bool isSuccess() {
        // Success means the share of successful rounds reaches ConfigData.round_score_threshold.
        return getRoundScore() >= ConfigData.round_score_threshold;
    }


    protected virtual float getRoundScore() {
        // Counts true results and divides by the list size; for example, 3 true of 4 gives 0.75.
        float success = 0;
        foreach (bool result in each_round_results) {
            success = (result) ? success + 1 : success;
        }
        return success/each_round_results.Count;
    }
}
