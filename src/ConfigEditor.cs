/*
 * Edits one game configuration through UI controls and moves it to and from a GameConfigRecorder.
 * Awake fills the two dropdowns. Start wires the change listeners, the input clamps and the file
 * pickers, and subscribes save to the static onSaveGameConfig event. onLoadGameConfig copies a
 * loaded recorder into the controls, and save reads every control back into that same recorder and
 * writes it under the given name. The game-type and scene-type dropdowns decide, through the two
 * updateUISettings methods, which rows are shown and how the key/value and subview panels behave.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ConfigEditor : ModGameEditor {

    [Header("遊戲類型")]
    public Dropdown select_game_type;

    [Header("場景類型")]
    public Dropdown select_scene_type;

    [Header("背景音樂")]
    public Button bgm_btn;
    public InputField bgm_inf;
    FileUnit bgm_fu;
    public InputField bgm_vol_input;

    [Header("背景圖片")]
    public Button bg_image_btn;
    public InputField bg_image_inf;
    FileUnit bg_image_fu;

    [Header("定義 subview")]
    public SubviewPanel sp;

    [Header("是否隱藏 subview")]
    public Toggle is_hide_subview;

    [Header("玩家是否可以移動")]
    public Toggle is_movable;

    [Header("定義 key, value, sprite")]
    public KvsPanel kp;

    [Header("子畫面移動次數")]
    public InputField n_forward_input;

    [Header("題數規模參數")]
    public InputField scale_input;

    [Header("是否打亂出題順序")]
    public Toggle is_shuffle;

    [Header("正確回饋圖片")]
    public Button correct_image_btn;
    public InputField correct_image_inf;
    FileUnit correct_image_fu;

    [Header("錯誤回饋圖片")]
    public Button wrong_image_btn;
    public InputField wrong_image_inf;
    FileUnit wrong_image_fu;

    [Header("成功回饋圖片")]
    public Button success_image_btn;
    public InputField success_image_inf;
    FileUnit success_image_fu;

    [Header("失敗回饋圖片")]
    public Button fail_image_btn;
    public InputField fail_image_inf;
    FileUnit fail_image_fu;

    [Header("正確回饋音樂")]
    public Button correct_music_btn;
    public InputField correct_music_inf;
    FileUnit correct_music_fu;
    public InputField correct_music_vol_input;

    [Header("錯誤回饋音樂")]
    public Button wrong_music_btn;
    public InputField wrong_music_inf;
    FileUnit wrong_music_fu;
    public InputField wrong_music_vol_input;

    [Header("成功回饋音樂")]
    public Button success_music_btn;
    public InputField success_music_inf;
    FileUnit success_music_fu;
    public InputField success_music_vol_input;

    [Header("失敗回饋音樂")]
    public Button fail_music_btn;
    public InputField fail_music_inf;
    FileUnit fail_music_fu;
    public InputField fail_music_vol_input;

    [Header("遊戲總時長上限")]
    public InputField total_time_input;

    [Header("每一輪的時間上限")]
    public InputField round_time_input;

    [Header("每一次的時間上限")]
    public InputField number_time_input;

    [Header("題目呈現時間")]
    public InputField question_time_input;

    [Header("無關正確與否，做完動作後的回應的時間")]
    public InputField after_selection_time_input;

    [Header("根據 correct/wrong 給予回應的時間")]
    public InputField feedback_time_input;

    [Header("無關正確與否，correct/wrong 後的回應的時間")]
    public InputField after_feedback_time_input;

    [Header("兩輪之間的間隔時間(Success/Failed)")]
    public InputField round_interval_time_input;

    [Header("(一輪結束後)回饋呈現時間")]
    public InputField feedback_display_time_input;

    [Header("得分呈現時間")]
    public InputField score_display_time_input;

    /// <summary>
    /// Static, so GamePanel can trigger a save by config name without a reference to this editor;
    /// each instance subscribes in Start and unsubscribes in OnDestroy.
    /// </summary>
    static public StringEvent onSaveGameConfig = new StringEvent();

    /// <summary>
    /// Set by onLoadGameConfig and edited in place by save, so a save after a load writes back into
    /// the recorder that was loaded.
    /// </summary>
    GameConfigRecorder recorder;

    /// <summary>
    /// Kept so OnDestroy can remove exactly the delegate that was added; the static event outlives
    /// this object and would otherwise still call save on it after it is destroyed.
    /// </summary>
    UnityEngine.Events.UnityAction<string> save_listener;

    /// <summary>
    /// Set by onLoadGameConfig, which builds every FileUnit through the path-taking overload; when
    /// that load happened before Start, Start skips building the pickers again.
    /// </summary>
    bool is_fu_constructed = false;

    /// <summary>
    /// Options are filled in Awake, before any Start, so both dropdowns hold entries before
    /// listeners are attached and before a load sets their value.
    /// </summary>
    void Awake(){
        initDropdownOptions();
    }

    void Start(){
        
        // Maps the index to its enum through game_type_array and passes false for is_init, whereas
        // the explicit call in onLoadGameConfig uses the default true.
        select_game_type.onValueChanged.AddListener((int index)=>{
            GameType game_type = (GameType)StoryPanel.game_type_array.GetValue(index);
            updateUISettingsByGameType(game_type, false);
        });

        select_scene_type.onValueChanged.AddListener(index => {
            SceneType scene_type = (SceneType)StoryPanel.scene_type_array.GetValue(index);
            updateUISettingsBySceneType(scene_type);
        });

        // The ten pickers each pair a button with its path field; images use the "image" type and
        // music the "music" type.
        if(!is_fu_constructed){
            setButtonListener(bgm_btn, bgm_inf, ref bgm_fu, "music");
            setButtonListener(bg_image_btn, bg_image_inf, ref bg_image_fu, "image");
            setButtonListener(correct_image_btn, correct_image_inf, ref correct_image_fu, "image");
            setButtonListener(wrong_image_btn, wrong_image_inf, ref wrong_image_fu, "image");
            setButtonListener(success_image_btn, success_image_inf, ref success_image_fu, "image");
            setButtonListener(fail_image_btn, fail_image_inf, ref fail_image_fu, "image");

            setButtonListener(correct_music_btn, correct_music_inf, ref correct_music_fu, "music");
            setButtonListener(wrong_music_btn, wrong_music_inf, ref wrong_music_fu, "music");
            setButtonListener(success_music_btn, success_music_inf, ref success_music_fu, "music");
            setButtonListener(fail_music_btn, fail_music_inf, ref fail_music_fu, "music");
        }

        // setInputValue receives 100 and 1 for each volume field; the timing fields below receive
        // 24*3600 = 86400 and either 0 or a computed value.
        setInputValue(bgm_vol_input, 100f, 1f);

        // Clamps the count to 0..2 while typing: "5" becomes "2", "-3" becomes "0", and text that
        // does not parse as an int, such as "" or "-", is left alone. Writing the clamped text
        // back can fire this listener again, but the value then parses to itself, so it settles.
        n_forward_input.onValueChanged.AddListener((string value)=>{
            int val;
            if(!int.TryParse(value, out val)) return;
            val = Mathf.Min(2, Mathf.Max(val, 0));
            n_forward_input.text = val.ToString();
        });

        // Same clamp for the scale, to 1..10: "0" becomes "1" and "25" becomes "10".
        scale_input.onValueChanged.AddListener((string value)=>{
            int val;
            if(!int.TryParse(value, out val)) return;
            val = Mathf.Min(10, Mathf.Max(val, 1));
            scale_input.text = val.ToString();
        });

        setInputValue(correct_music_vol_input, 100f, 1f);
        setInputValue(wrong_music_vol_input, 100f, 1f);
        setInputValue(success_music_vol_input, 100f, 1f);
        setInputValue(fail_music_vol_input, 100f, 1f);

        setInputValue(total_time_input, 24.0f*3600.0f, 0f);
        setInputValue(round_time_input, 24.0f*3600.0f, 0f);
        // The per-number limit gets ConfigData.MODIFY_BUFFER instead of 0 as its last argument.
        setInputValue(number_time_input, 24.0f*3600.0f, ConfigData.MODIFY_BUFFER);

        setInputValue(question_time_input, 24.0f*3600.0f, 0f);
        // Both after-action fields get smooth_moving_step times moving_interval as their last
        // argument; 10 steps of 0.05 would give 0.5.
        setInputValue(after_selection_time_input, 24.0f*3600.0f, ConfigData.smooth_moving_step*ConfigData.moving_interval);
        setInputValue(feedback_time_input, 24.0f*3600.0f, 0f);
        setInputValue(after_feedback_time_input, 24.0f*3600.0f, ConfigData.smooth_moving_step*ConfigData.moving_interval);

        setInputValue(round_interval_time_input, 24.0f*3600.0f, 0f);
        setInputValue(feedback_display_time_input, 24.0f*3600.0f, 0f);
        setInputValue(score_display_time_input, 24.0f*3600.0f, 0f);

        // Assigning save_listener inside the call keeps the very delegate that OnDestroy later
        // removes.
        onSaveGameConfig.AddListener(save_listener = (string config_name)=>{
            save(config_name);
        });
    }

    void OnDestroy(){
        onSaveGameConfig.RemoveListener(save_listener);
    }

    void initDropdownOptions(){
        "".log();
        initDropdownOptions(select_game_type, StoryPanel.game_type_array);
        initDropdownOptions(select_scene_type, StoryPanel.scene_type_array);
    }

    /// <summary>
    /// Fills every control from the recorder loaded under config and keeps that recorder for save.
    /// The dropdown value is set from the enum's integer, while save and the listeners map an index
    /// through game_type_array and scene_type_array, so both agree only when each array lists its
    /// enum in numeric order. Setting value can also fire the Start listener, which runs
    /// updateUISettingsByGameType with false before the explicit call here with true.
    /// </summary>
    public void onLoadGameConfig(string config){
        recorder = GameConfigRecorder.load(config);
        is_fu_constructed = true;
        select_game_type.value = (int)recorder.game_type;
        updateUISettingsByGameType(recorder.game_type);
        // Scene settings are applied before the dropdown value is set; if the value changes, the
        // listener applies them a second time.
        updateUISettingsBySceneType(recorder.scene_type);
        select_scene_type.value = (int)recorder.scene_type;
        // Each picker is built through the overload that also sets the stored path, which is why
        // is_fu_constructed is set above.
        setButtonListener(bgm_btn, bgm_inf, recorder.background_music, ref bgm_fu, "music");
        bgm_vol_input.text = recorder.background_volumn.ToString();
        setButtonListener(bg_image_btn, bg_image_inf, recorder.bg_image, ref bg_image_fu, "image");
        sp.setSubviews(recorder.subview_image_indexs, recorder.subview_images);
        is_hide_subview.isOn = recorder.hide_subview;
        $"onLoadGameConfig | hide_subview: {recorder.hide_subview}".log();
        is_movable.isOn = recorder.is_movable;
        $"onLoadGameConfig | is_movable: {recorder.is_movable}".log();
        kp.setKvs(recorder.keys, recorder.key_indexs, recorder.values, recorder.sprite_values, recorder.sprite_value_indexs);
        n_forward_input.text = recorder.n_forward.ToString();
        scale_input.text = recorder.single_scale.ToString();
        is_shuffle.isOn = recorder.shuffle;

        // feedback_images, feedback_musics and feedback_volumes use index 0 correct, 1 wrong, 2
        // success and 3 fail, the same order save writes them in; a list with fewer than four
        // entries throws here.
        setButtonListener(correct_image_btn, correct_image_inf, recorder.feedback_images[0], ref correct_image_fu, "image");
        setButtonListener(wrong_image_btn, wrong_image_inf, recorder.feedback_images[1], ref wrong_image_fu, "image");
        setButtonListener(success_image_btn, success_image_inf, recorder.feedback_images[2], ref success_image_fu, "image");
        setButtonListener(fail_image_btn, fail_image_inf, recorder.feedback_images[3], ref fail_image_fu, "image");

        correct_music_vol_input.text = recorder.feedback_volumes[0].ToString();
        setButtonListener(correct_music_btn, correct_music_inf, recorder.feedback_musics[0], ref correct_music_fu, "music");

        wrong_music_vol_input.text = recorder.feedback_volumes[1].ToString();
        setButtonListener(wrong_music_btn, wrong_music_inf, recorder.feedback_musics[1], ref wrong_music_fu, "music");

        success_music_vol_input.text = recorder.feedback_volumes[2].ToString();
        setButtonListener(success_music_btn, success_music_inf, recorder.feedback_musics[2], ref success_music_fu, "music");

        fail_music_vol_input.text = recorder.feedback_volumes[3].ToString();
        setButtonListener(fail_music_btn, fail_music_inf, recorder.feedback_musics[3], ref fail_music_fu, "music");

        total_time_input.text = recorder.total_time.ToString();
        round_time_input.text = recorder.round_time.ToString();
        number_time_input.text = recorder.number_time.ToString();

        question_time_input.text = recorder.question_buffer_time.ToString();
        after_selection_time_input.text = recorder.after_selection_buffer_time.ToString();
        feedback_time_input.text = recorder.feedback_buffer_time.ToString();
        after_feedback_time_input.text = recorder.after_feedback_buffer_time.ToString();

        round_interval_time_input.text = recorder.round_interval_time.ToString();
        feedback_display_time_input.text = recorder.feedback_dislay_time.ToString();
        score_display_time_input.text = recorder.score_dislay_time.ToString();
    }

    /// <summary>
    /// Relies on the four-argument overload to assign fu through the ref, since setPath is then
    /// called on it.
    /// </summary>
    void setButtonListener(Button btn, InputField inf, string full_path, ref FileUnit fu, string type = "image"){
        setButtonListener(btn, inf, ref fu, type);
        fu.setPath(full_path);
    }

    /// <summary>
    /// Copies every control into the recorder and writes it under config_name. The two counts fall
    /// back to their old values on bad text, but volumes and times use float.Parse, so empty or
    /// non-numeric text throws and ends the method before recorder.save runs.
    /// </summary>
    void save(string config_name){
        // A configuration saved before any was loaded starts from the one of this name (or its defaults).
        if(recorder == null) recorder = GameConfigRecorder.load(config_name);
        // The selected index maps back to an enum value through the same array that filled the
        // dropdown.
        recorder.game_type = (GameType)StoryPanel.game_type_array.GetValue(select_game_type.value);
        $"game_type: {recorder.game_type}".log();
        recorder.scene_type = (SceneType)StoryPanel.scene_type_array.GetValue(select_scene_type.value);
        $"scene_type: {recorder.scene_type}".log();
        recorder.background_music = bgm_fu.path;
        $"background_music: {recorder.background_music}".log();
        recorder.background_volumn = float.Parse(bgm_vol_input.text);
        $"background_volumn: {recorder.background_volumn}".log();
        recorder.setBgImage(bg_image_fu.path);
        $"bg_image: {recorder.bg_image}".log();
        // The subview and key/value panels return their rows for the recorder's setters; kvs
        // carries keys, values and sprite values as Item1 to Item3.
        var subviews = sp.getSubviews();
        recorder.setSubviews(subviews);
        $"#subviews: {subviews.Count}".log();
        recorder.hide_subview = is_hide_subview.isOn;
        $"hide_subview: {recorder.hide_subview}".log();
        recorder.is_movable = is_movable.isOn;
        $"is_movable: {recorder.is_movable}".log();
        var kvs = kp.getKvs();
        recorder.setKeys(kvs.Item1);
        recorder.values = kvs.Item2;
        recorder.setSpriteValues(kvs.Item3);
        $"#kvs: {kvs.Item1.Count}".log();
        // An empty or non-numeric count keeps the value it had.
        recorder.n_forward = int.TryParse(n_forward_input.text, out int n_forward) ? n_forward : recorder.n_forward;
        $"n_forward: {recorder.n_forward}".log();
        recorder.single_scale = int.TryParse(scale_input.text, out int single_scale) ? single_scale : recorder.single_scale;
        $"single_scale: {recorder.single_scale}".log();
        recorder.shuffle = is_shuffle.isOn;
        $"shuffle: {recorder.shuffle}".log();

        // Written in the index order onLoadGameConfig reads back: correct, wrong, success, fail.
        recorder.setFeedbackImages(new List<string>(){
            correct_image_fu.path,
            wrong_image_fu.path,
            success_image_fu.path,
            fail_image_fu.path
        });

        ("正確回饋圖片: " + recorder.feedback_images[0]).log();
        ("錯誤回饋圖片: " + recorder.feedback_images[1]).log();
        ("成功回饋圖片: " + recorder.feedback_images[2]).log();
        ("失敗回饋圖片: " + recorder.feedback_images[3]).log();

        // Replaced by a new list, so it holds exactly four paths after every save.
        recorder.feedback_musics = new List<string>(){
            correct_music_fu.path,
            wrong_music_fu.path,
            success_music_fu.path,
            fail_music_fu.path
        };

        ("正確回饋音樂: " + recorder.feedback_musics[0]).log();
        ("錯誤回饋音樂: " + recorder.feedback_musics[1]).log();
        ("成功回饋音樂: " + recorder.feedback_musics[2]).log();
        ("失敗回饋音樂: " + recorder.feedback_musics[3]).log();

        // Same four-slot order; one unparsable volume field throws before any later field is
        // stored.
        recorder.feedback_volumes = new List<float>(){
            float.Parse(correct_music_vol_input.text),
            float.Parse(wrong_music_vol_input.text),
            float.Parse(success_music_vol_input.text),
            float.Parse(fail_music_vol_input.text)
        };

        // A parse failure in this block leaves the recorder with the fields set above it changed
        // in memory but not saved.
        recorder.total_time = float.Parse(total_time_input.text);
        $"total_time: {recorder.total_time}".log();
        recorder.round_time = float.Parse(round_time_input.text);
        $"round_time: {recorder.round_time}".log();
        recorder.number_time = float.Parse(number_time_input.text);
        $"number_time: {recorder.number_time}".log();

        recorder.question_buffer_time = float.Parse(question_time_input.text);
        $"question_buffer_time: {recorder.question_buffer_time}".log();
        recorder.after_selection_buffer_time = float.Parse(after_selection_time_input.text);
        $"after_selection_buffer_time: {recorder.after_selection_buffer_time}".log();
        recorder.feedback_buffer_time = float.Parse(feedback_time_input.text);
        $"feedback_buffer_time: {recorder.feedback_buffer_time}".log();
        recorder.after_feedback_buffer_time = float.Parse(after_feedback_time_input.text);
        $"after_feedback_buffer_time: {recorder.after_feedback_buffer_time}".log();

        recorder.round_interval_time = float.Parse(round_interval_time_input.text);
        $"round_interval_time: {recorder.round_interval_time}".log();
        recorder.feedback_dislay_time = float.Parse(feedback_display_time_input.text);
        $"feedback_dislay_time: {recorder.feedback_dislay_time}".log();
        recorder.score_dislay_time = float.Parse(score_display_time_input.text);
        $"score_dislay_time: {recorder.score_dislay_time}".log();

        // Writes under the name passed to save, which need not be the name the recorder was loaded
        // from.
        recorder.save(config_name);
    }

    /// <summary>
    /// Single games get the question-order shuffle label and hide the question-time row; every
    /// other type gets the round-order label and shows that row. is_init is passed on to the
    /// key/value panel as given.
    /// </summary>
    void updateUISettingsByGameType(GameType game_type, bool is_init=true){
        is_shuffle.GetComponentInChildren<Text>().text = (game_type==GameType.Single)? "打亂題目順序：" : "打亂輪的順序：";
        kp.setGameType(game_type, is_init);
        question_time_input.transform.parent.gameObject.SetActive(!(game_type == GameType.Single));
    }

    /// <summary>
    /// Motionless scenes hide the forward-count and hide-subview rows, and only ZAxis shows the
    /// movable toggle; each is switched through the parent object of its control.
    /// </summary>
    void updateUISettingsBySceneType(SceneType scene_type){
        n_forward_input.transform.parent.gameObject.SetActive(scene_type != SceneType.Motionless);
        is_hide_subview.transform.parent.gameObject.SetActive(scene_type != SceneType.Motionless);
        is_movable.transform.parent.gameObject.SetActive(scene_type == SceneType.ZAxis);
        sp.setSceneType(scene_type);
    }
}
