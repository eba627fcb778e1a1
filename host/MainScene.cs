// The main scene, game side, laid out as the Unity scene holds it: the managers and View at the root,
// the canvas with the entrance, the game's images, the subview tracks, the score board and the hints,
// and the game project with its story and games. Which objects start active decides the order of
// Awake/OnEnable/Start, so each listener is in place before its event first fires:
// - View (Awake), SubView, CustomizationView, the managers and the entrance are active at load;
// - the game project, story, games, score board, feedback images and scrolls start inactive and are
//   switched on by the events View and Story raise.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

public static class MainScene {
    public static void build() {
        var view = child<View>("view");
        view.km = child<KinectManager>("kinect_manager");
        var (dm, pm) = detection();
        view.pm = pm;
        var am = child<AudioManager>("audio_manager");
        child<Quit>("quit");
        view.model_camera = child<Camera>("model_camera");
        view.model_camera.gameObject.AddComponent<ModelCamera>().display = new RenderTexture();

        var canvas = obj("canvas");
        canvas.AddComponent<RectTransform>();
        var default_image = Resources.Load<Sprite>("Scene/Entrance");
        view.background = child<Image>("background", canvas).gameObject;
        view.background.GetComponent<Image>().sprite = default_image;
        view.player_renderer = child<Image>("player_renderer", canvas, false).gameObject;
        view.kfc = child<Image>("kfc", canvas, false).gameObject;
        view.anime = child<VideoPlayer>("anime", canvas, false).gameObject;

        view.scroll_obj = obj("scroll_obj", canvas);
        view.top_scroll = child<Image>("top_scroll", view.scroll_obj, false).gameObject;
        view.left_scroll = child<RectTransform>("left_scroll", view.scroll_obj, false).gameObject;
        view.left_image = child<Image>("left_image", view.left_scroll);
        view.right_scroll = child<RectTransform>("right_scroll", view.scroll_obj, false).gameObject;
        view.right_image = child<Image>("right_image", view.right_scroll);
        view.correct_image = child<Image>("correct_image", canvas, false).gameObject;
        view.wrong_image = child<Image>("wrong_image", canvas, false).gameObject;
        view.success_image = child<Image>("success_image", canvas, false).gameObject;
        view.fail_image = child<Image>("fail_image", canvas, false).gameObject;

        var subview = subView(canvas);

        child<CustomizationView>("customization_view", canvas).top_subscroll1 =
            child<Image>("top_subscroll1", canvas, false).gameObject;

        var score_board = scoreBoard(canvas);
        view.score_board_obj = score_board.gameObject;

        var hm = child<HintManager>("hint_manager", canvas);
        hm.left_video = child<VideoPlayer>("left_hint", hm.gameObject, false);
        hm.left_hint = hm.left_video.gameObject;
        hm.right_video = child<VideoPlayer>("right_hint", hm.gameObject, false);
        hm.right_hint = hm.right_video.gameObject;
        view.hm = hm;

        view.entrance = obj("entrance", canvas);
        var ei = view.entrance.AddComponent<EntranceInterface>();
        view.entrance.AddComponent<Entrance>().ei = ei;
        ei.select_class = dropdown("select_class", view.entrance, "=== 選擇班級 ===", out ei.class_label);
        ei.select_user = dropdown("select_user", view.entrance, "=== 選擇使用者 ===", out ei.user_label);
        ei.select_story = dropdown("select_story", view.entrance, "=== 選擇故事 ===", out ei.story_label);
        ei.default_image = default_image;
        ei.ok_button = child<Button>("ok_button", view.entrance);

        EditorScene.build(view, canvas);

        view.game_project = obj("game_project", null, false);
        view.game_project.AddComponent<GameProject>();
        var story = child<Story>("game_story", view.game_project, false);
        view.game_story = story.gameObject;
        story.transition_image = Resources.Load<Sprite>("Scene/Transition");
        var single = child<SingleGame>("single", view.game_story, false);
        var choice = child<ChoiceGame>("choice", view.game_story, false);
        view.single = story.single = single.gameObject;
        view.choice = story.choice = choice.gameObject;
        foreach (GameManager gm in new GameManager[] { single, choice }) {
            gm.dm = dm;
            gm.pm = view.pm;
            gm.view = view;
            gm.subview = subview;
            gm.am = am;
            gm.score_board = score_board;
        }
    }

    // SubView with its three track objects and the prefab of a track image.
    internal static SubView subView(GameObject canvas) {
        var subview = child<SubView>("subview", canvas);
        subview.x_axis_obj = child<RectTransform>("x_axis", subview.gameObject, false).gameObject;
        subview.y_axis_obj = child<RectTransform>("y_axis", subview.gameObject, false).gameObject;
        var z_axis = child<RectTransform>("z_axis", subview.gameObject, false);
        z_axis.sizeDelta = new Vector2(Screen.width, Screen.height);
        subview.z_axis_obj = z_axis.gameObject;
        // The prefab of a track image: a template outside the scene that SubView instantiates.
        var image_prefab = child<Image>("subview_image");
        image_prefab.gameObject.AddComponent<SubScreneCompoment>();
        EngineHost.asPrefab(image_prefab.gameObject);
        subview.image_prefab_obj = image_prefab.gameObject;
        return subview;
    }

    // A dropdown with its caption: the label Text the entrance also writes.
    static Dropdown dropdown(string name, GameObject parent, string placeholder, out Text label) {
        var dropdown = child<Dropdown>(name, parent);
        dropdown.options.Add(new Dropdown.OptionData(placeholder));
        label = child<Text>("label", dropdown.gameObject);
        label.text = placeholder;
        dropdown.captionText = label;
        return dropdown;
    }

    // The score board: a title, three stars, a grid of Label/Count cells and the OK button.
    internal static ScoreBoard scoreBoard(GameObject canvas) {
        var board = child<ScoreBoard>("score_board", canvas, false);
        board.title = child<Text>("title", board.gameObject);
        board.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) board.stars[i] = child<Image>($"star{i + 1}", board.gameObject, false).gameObject;
        var grid = child<GridLayoutGroup>("grid", board.gameObject);
        board.rect_transform_parent = grid.GetComponent<RectTransform>();
        board.rect_transform_parent.sizeDelta = new Vector2(900, 300);
        for (int i = 0; i < 6; i++) {
            var cell = obj($"cell{i + 1}", grid.gameObject, false);
            child<Text>("Label", cell);
            child<Text>("Count", cell);
        }
        board.ok = child<Button>("ok", board.gameObject);
        return board;
    }

    // The player manager with player 0's avatar, and the detect manager that reads it.
    internal static (DetectManager, PlayerManager) detection() {
        var pm = child<PlayerManager>("player_manager");
        avatar(pm.gameObject);
        var dm = child<DetectManager>("detect_manager");
        dm.pm = pm;
        return (dm, pm);
    }

    // Player 0's avatar: a Player whose tracked bones are child Transforms named after HumanBodyBones,
    // standing (local positions in metres, feet on the ground).
    static void avatar(GameObject player_manager) {
        var player = child<Player>("player", player_manager);
        void bone(HumanBodyBones name, float x, float y) => obj(name.ToString(), player.gameObject).transform.localPosition = new Vector3(x, y, 0);
        bone(HumanBodyBones.Hips, 0, 1);
        bone(HumanBodyBones.Head, 0, 1.61f);
        bone(HumanBodyBones.LeftUpperArm, -0.18f, 1.44f);
        bone(HumanBodyBones.LeftHand, -0.25f, 0.88f);
        bone(HumanBodyBones.RightUpperArm, 0.18f, 1.44f);
        bone(HumanBodyBones.RightHand, 0.25f, 0.88f);
        bone(HumanBodyBones.LeftLowerLeg, -0.1f, 0.55f);
        bone(HumanBodyBones.LeftFoot, -0.1f, 0.11f);
        bone(HumanBodyBones.RightLowerLeg, 0.1f, 0.55f);
        bone(HumanBodyBones.RightFoot, 0.1f, 0.11f);
    }
}
