// The main scene's editor, laid out as the Unity scene holds it: the project, story and game panels
// with their scripts and inspector fields, and the prefabs (templates outside the scene) the panels
// instantiate. StoryPanel and GamePanel sit on objects active whenever the editor is; the panels they
// switch start inactive, so ConfigEditor wakes after StoryPanel.Start has set the enum arrays.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the editor's hierarchy under the canvas and fills each inspector field that ProjectPanel,
/// StoryPanel, GamePanel and ConfigEditor read, including the prefabs they clone; subviewPanel and
/// kvsPanel are also called on their own by the developer scenes.
/// </summary>
public static class EditorScene {
    /// <summary>
    /// The editor and its three panels are created inactive. Components added below them exist from
    /// the start but wait for their ancestors to be switched on. View receives the editor and the
    /// project panel so it can show them.
    /// </summary>
    public static void build(View view, GameObject canvas) {
        var editor = ui("editor", canvas, false);
        var project_panel = ui("project_panel", editor, false);
        var story_panel = ui("story_panel", editor, false);
        var game_panel = ui("game_panel", editor, false);
        view.editor = editor;
        view.project_panel = project_panel;

        // ProjectPanel sits on project_panel itself, so it stays asleep until that inactive panel
        // is switched on. It also holds story_panel_obj, the panel that comes after it.
        var project = project_panel.AddComponent<ProjectPanel>();
        project.project_panel_obj = project_panel;
        project.story_panel_obj = story_panel;
        project.add_story_btn = ui<Button>("add_story", project_panel);
        project.story_container = container("story_container", project_panel);
        project.save_btn = ui<Button>("project_save", project_panel);
        project.story_prefab = storyPrefab();

        // StoryPanel holds all three panel objects, while GamePanel below holds only the story and
        // game panels: each gets the panels it moves between.
        var story = ui<StoryPanel>("story_panel_script", editor);
        story.project_panel_obj = project_panel;
        story.story_panel_obj = story_panel;
        story.game_panel_obj = game_panel;
        story.add_game_btn = ui<Button>("add_game", story_panel);
        story.game_container = container("game_container", story_panel);
        story.save_btn = ui<Button>("story_save", story_panel);
        // Each call to gamePrefab or storyPrefab makes a new template object, so this prefab
        // belongs to StoryPanel alone.
        story.game_prefab = gamePrefab();

        var game = ui<GamePanel>("game_panel_script", editor);
        game.story_panel_obj = story_panel;
        game.game_panel_obj = game_panel;
        // ConfigEditor is built under the inactive game_panel, so none of its rows wake until that
        // panel is shown.
        game.config_editor = configEditor(game_panel);
        game.save_btn = ui<Button>("game_save", game_panel);
    }

    /// <summary>
    /// Every ConfigEditor field comes from one of three helpers: row&lt;T&gt; (a component inside
    /// its own NAME_row object), fileRow (a button and a path field), or the two sub-panel
    /// builders. The result is a config_editor child of game_panel.
    /// </summary>
    static ConfigEditor configEditor(GameObject game_panel) {
        var editor = ui<ConfigEditor>("config_editor", game_panel);
        var go = editor.gameObject;
        editor.select_game_type = row<Dropdown>("config_game_type", go);
        editor.select_scene_type = row<Dropdown>("config_scene_type", go);
        // fileRow writes the InputField straight into the editor's field through out and returns
        // the button: "bgm" gives bgm_row holding bgm_btn and bgm_file.
        editor.bgm_btn = fileRow("bgm", go, out editor.bgm_inf);
        editor.bgm_vol_input = row<InputField>("bgm_volume", go);
        editor.bg_image_btn = fileRow("bg_image", go, out editor.bg_image_inf);
        editor.sp = subviewPanel(go);
        editor.is_hide_subview = row<Toggle>("hide_subview", go);
        editor.is_movable = row<Toggle>("movable", go);
        editor.kp = kvsPanel(go);
        editor.n_forward_input = row<InputField>("n_forward", go);
        editor.scale_input = row<InputField>("scale", go);
        editor.is_shuffle = row<Toggle>("shuffle", go);
        // The shuffle label is a child of the toggle object, not of its row, and no field keeps
        // it.
        ui<Text>("shuffle_label", editor.is_shuffle.gameObject);
        editor.correct_image_btn = fileRow("correct_image", go, out editor.correct_image_inf);
        editor.wrong_image_btn = fileRow("wrong_image", go, out editor.wrong_image_inf);
        editor.success_image_btn = fileRow("success_image", go, out editor.success_image_inf);
        editor.fail_image_btn = fileRow("fail_image", go, out editor.fail_image_inf);
        editor.correct_music_btn = fileRow("correct_music", go, out editor.correct_music_inf);
        editor.correct_music_vol_input = row<InputField>("correct_music_volume", go);
        editor.wrong_music_btn = fileRow("wrong_music", go, out editor.wrong_music_inf);
        editor.wrong_music_vol_input = row<InputField>("wrong_music_volume", go);
        editor.success_music_btn = fileRow("success_music", go, out editor.success_music_inf);
        editor.success_music_vol_input = row<InputField>("success_music_volume", go);
        editor.fail_music_btn = fileRow("fail_music", go, out editor.fail_music_inf);
        editor.fail_music_vol_input = row<InputField>("fail_music_volume", go);
        editor.total_time_input = row<InputField>("total_time", go);
        editor.round_time_input = row<InputField>("round_time", go);
        editor.number_time_input = row<InputField>("number_time", go);
        editor.question_time_input = row<InputField>("question_time", go);
        editor.after_selection_time_input = row<InputField>("after_selection_time", go);
        editor.feedback_time_input = row<InputField>("feedback_time", go);
        editor.after_feedback_time_input = row<InputField>("after_feedback_time", go);
        editor.round_interval_time_input = row<InputField>("round_interval_time", go);
        editor.feedback_display_time_input = row<InputField>("feedback_display_time", go);
        editor.score_display_time_input = row<InputField>("score_display_time", go);
        return editor;
    }

    /// <summary>
    /// Three levels: the panel holds the round prefab, and the round prefab holds the row prefab. A
    /// row clone therefore exists only inside a round clone, and each row carries three button and
    /// path-field pairs.
    /// </summary>
    internal static SubviewPanel subviewPanel(GameObject parent) {
        var panel = ui<SubviewPanel>("subview_panel", parent);
        panel.subview_section = ui("subview_section", panel.gameObject);
        panel.add_round_subview_btn = ui<Button>("add_round_subview", panel.subview_section);
        panel.round_subview_container = container("round_subview_container", panel.subview_section);

        // The round prefab stacks its children with a VerticalLayoutGroup. round_subview_panel
        // points at the prefab's own root, as an inspector reference to the root would.
        var round = prefab<RoundSubviewPanel>("round_subview_prefab");
        round.gameObject.AddComponent<VerticalLayoutGroup>();
        round.round_subview_panel = round.gameObject;
        round.add_row_subview_btn = ui<Button>("add_subview_row", round.gameObject);
        round.row_subview_container = container("subview_row_container", round.gameObject);
        round.remove_round_subview_btn = ui<Button>("remove_round_subview", round.gameObject);
        panel.round_subview_panel_prefab = round.gameObject;

        // The row prefab is handed to the round prefab, not to the panel, because rows are added
        // per round.
        var row = prefab<SubviewEditor>("subview_row_prefab");
        row.btn1 = ui<Button>("subview_btn1", row.gameObject);
        row.inf1 = ui<InputField>("subview_file1", row.gameObject);
        row.btn2 = ui<Button>("subview_btn2", row.gameObject);
        row.inf2 = ui<InputField>("subview_file2", row.gameObject);
        row.btn3 = ui<Button>("subview_btn3", row.gameObject);
        row.inf3 = ui<InputField>("subview_file3", row.gameObject);
        row.remove_btn = ui<Button>("subview_remove", row.gameObject);
        round.row_subview_prefab = row.gameObject;
        return panel;
    }

    /// <summary>
    /// single_settings and choice_settings are sibling sections. Only the choice section holds the
    /// left and right dropdowns and the add button. round_kvs_container sits on the panel itself,
    /// outside both sections, so it is there in either mode.
    /// </summary>
    internal static KvsPanel kvsPanel(GameObject parent) {
        var panel = ui<KvsPanel>("kvs_panel", parent);
        panel.settings_for_single = ui("single_settings", panel.gameObject);
        panel.settings_for_choice = ui("choice_settings", panel.gameObject);
        panel.left_dropdown = ui<Dropdown>("left_label", panel.settings_for_choice);
        panel.right_dropdown = ui<Dropdown>("right_label", panel.settings_for_choice);
        panel.add_round_kvs_btn = ui<Button>("add_round_kvs", panel.settings_for_choice);
        panel.round_kvs_container = container("round_kvs_container", panel.gameObject);

        // Each round prefab carries both entry prefabs, single and choice, below it.
        var round = prefab<RoundKvsPanel>("round_kvs_prefab");
        round.gameObject.AddComponent<VerticalLayoutGroup>();
        round.round_kvs_panel = round.gameObject;
        round.add_kvs_btn = ui<Button>("add_kvs", round.gameObject);
        round.kvs_container = container("kvs_container", round.gameObject);
        round.remove_round_kvs_btn = ui<Button>("remove_round_kvs", round.gameObject);
        panel.round_kvs_panel_prefab = round.gameObject;

        // The single and choice prefabs both use the child names kvs_key_btn, kvs_key_file and
        // kvs_remove. Their paths differ only by their root names.
        var single = prefab<SingleKvsEditor>("single_kvs_prefab");
        single.dropdown = ui<Dropdown>("kvs_label", single.gameObject);
        single.key_btn = ui<Button>("kvs_key_btn", single.gameObject);
        single.key_inf = ui<InputField>("kvs_key_file", single.gameObject);
        single.remove_btn = ui<Button>("kvs_remove", single.gameObject);
        round.single_kvs_prefab = single.gameObject;

        // Unlike the single entry, the choice entry has no dropdown. It has three file pairs
        // instead: key, left and right.
        var choice = prefab<ChoiceKvsEditor>("choice_kvs_prefab");
        choice.key_btn = ui<Button>("kvs_key_btn", choice.gameObject);
        choice.key_inf = ui<InputField>("kvs_key_file", choice.gameObject);
        choice.left_btn = ui<Button>("kvs_left_btn", choice.gameObject);
        choice.left_inf = ui<InputField>("kvs_left_file", choice.gameObject);
        choice.right_btn = ui<Button>("kvs_right_btn", choice.gameObject);
        choice.right_inf = ui<InputField>("kvs_right_file", choice.gameObject);
        choice.remove_btn = ui<Button>("kvs_remove", choice.gameObject);
        round.choice_kvs_prefab = choice.gameObject;
        return panel;
    }

    /// <summary>
    /// The template ProjectPanel clones for each story: a name field, an image chooser, and the
    /// edit and remove buttons. The component type is used under its name StroyEditor.
    /// </summary>
    static GameObject storyPrefab() {
        var editor = prefab<StroyEditor>("story_prefab");
        editor.story_name_input = ui<InputField>("story_name", editor.gameObject);
        editor.select_image_btn = ui<Button>("story_image_btn", editor.gameObject);
        editor.image_inf = ui<InputField>("story_image", editor.gameObject);
        editor.editor_btn = ui<Button>("story_edit", editor.gameObject);
        editor.remove_btn = ui<Button>("story_remove", editor.gameObject);
        return editor.gameObject;
    }

    /// <summary>
    /// The template StoryPanel clones for each game. Its game_type options are filled here from the
    /// GameType enum names, in enum order.
    /// </summary>
    static GameObject gamePrefab() {
        var editor = prefab<GameEditor>("game_prefab");
        editor.game_name_input = ui<InputField>("game_name", editor.gameObject);
        editor.game_type = ui<Dropdown>("game_type", editor.gameObject);
        // As saved in the inspector: the value of a clone is set before its Start fills the options.
        editor.game_type.options = Enum.GetNames(typeof(GameType)).Select(name => new Dropdown.OptionData(name)).ToList();
        // fileRow("anime", …) gives anime_row with anime_btn and anime_file, and fills anime_inf
        // through out.
        editor.select_anime_btn = fileRow("anime", editor.gameObject, out editor.anime_inf);
        editor.editor_btn = ui<Button>("game_edit", editor.gameObject);
        editor.remove_btn = ui<Button>("game_remove", editor.gameObject);
        return editor.gameObject;
    }

    // A UI object: every object on a canvas carries a RectTransform, which the panels size.
    static GameObject ui(string name, GameObject parent, bool active = true) {
        // obj applies the active flag before the RectTransform and any later components are added,
        // so an inactive object receives them while inactive.
        var go = obj(name, parent, active);
        go.AddComponent<RectTransform>();
        return go;
    }

    /// <summary>
    /// The new child is always active itself. Whether its component wakes depends on its ancestors,
    /// e.g. story_panel_script under the inactive editor.
    /// </summary>
    static T ui<T>(string name, GameObject parent) where T : Component => ui(name, parent).AddComponent<T>();

    /// <summary>
    /// A stacking parent: the clones the panels instantiate go under this object and are laid out
    /// vertically.
    /// </summary>
    static GameObject container(string name, GameObject parent) => ui<VerticalLayoutGroup>(name, parent).gameObject;

    // A field inside its own row object "NAME_row", which the editors switch through transform.parent.
    static T row<T>(string name, GameObject parent) where T : Component => ui<T>(name, ui(name + "_row", parent));

    // A file chooser row "NAME_row": the button "NAME_btn" and the field "NAME_file" showing the path.
    static Button fileRow(string name, GameObject parent, out InputField field) {
        // Example: fileRow("bg_image", go, out f) makes bg_image_row holding bg_image_btn and
        // bg_image_file. f is assigned before return, as out requires.
        var go = ui(name + "_row", parent);
        var button = ui<Button>(name + "_btn", go);
        field = ui<InputField>(name + "_file", go);
        return button;
    }

    // A prefab: a template outside the scene, never woken, that the panels instantiate.
    static T prefab<T>(string name) where T : Component {
        // The template is a root, since parent is null. It is marked through asPrefab before
        // AddComponent<T>, so its component and every child the callers add afterwards belong to
        // an object already marked.
        var go = ui(name, null);
        EngineHost.asPrefab(go);
        return go.AddComponent<T>();
    }
}
