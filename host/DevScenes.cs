// The developer scenes: one for each developer scene script of the first commit, laid out as its
// fields need, with the values a developer would set in the inspector where the defaults do nothing
// useful. What the main scene also holds (the avatar, SubView, the editor's panels, the score board)
// comes from the main scene's builders. Objects are made in the order their Start must run.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class DevScenes {
    public static readonly Dictionary<string, Action> all = new Dictionary<string, Action> {
        ["DetectTest1Label"] = () => detection<DetectTest1Label>("detect_test_1_label"),
        ["DetectTestNLabels"] = () =>
            detection<DetectTestNLabels>("detect_test_n_labels").labels_to_detect = new List<PoseLabel> { PoseLabel.Jump, PoseLabel.Squat },
        ["DetectTester"] = () => {
            var test = detection<DetectTester>("detect_tester");
            test.left = PoseLabel.Jump;
            test.right = PoseLabel.Squat;
        },
        ["UtilsScene"] = () => detection<UtilsScene>("utils_scene"),
        ["ExpertMeeting"] = () => child<ExpertMeeting>("expert_meeting"),
        ["SubSceneTest"] = () => {
            var subview = MainScene.subView(obj("canvas"));
            child<SubSceneTest>("sub_scene_test").subview = subview;
        },
        ["GameConfigTest"] = () => {
            var subview = MainScene.subView(obj("canvas"));
            var test = child<GameConfigTest>("game_config_test");
            test.am = child<AudioManager>("audio_manager");
            test.subview = subview;
        },
        ["Test"] = () => child<Test>("test"),
        ["TestRoundKVSPanel"] = () => {
            var test = child<TestRoundKVSPanel>("test_round_kvs_panel");
            test.kvs_panel = EditorScene.kvsPanel(obj("canvas"));
            test.testConfigName = "SampleChoice";
        },
        ["TestRoundSubviewPanel"] = () => {
            var test = child<TestRoundSubviewPanel>("test_round_subview_panel");
            test.subview_panel = EditorScene.subviewPanel(obj("canvas"));
            test.testConfigName = "SampleSingleScroll";
        },
        ["TestScoreBoardGrid"] = () => {
            var board = MainScene.scoreBoard(obj("canvas"));
            board.gameObject.SetActive(true);
            child<TestScoreBoardGrid>("test_score_board_grid").rect_transform_parent = board.rect_transform_parent;
        },
        ["RefTest"] = () => {
            var test = child<RefTest>("ref_test");
            var canvas = obj("canvas");
            test.btn = child<Button>("file_btn", canvas);
            test.inf = child<InputField>("file_path", canvas);
        },
        ["DropdownTest"] = () => {
            var test = child<DropdownTest>("dropdown_test");
            var canvas = obj("canvas");
            test.class_dropdown = child<Dropdown>("class_dropdown", canvas);
            test.class_label = test.class_dropdown.captionText = child<Text>("label", test.class_dropdown.gameObject);
            test.user_dropdown = child<Dropdown>("user_dropdown", canvas);
            test.user_label = test.user_dropdown.captionText = child<Text>("label", test.user_dropdown.gameObject);
        },
        ["DragScrollRect"] = () => {
            child<DragScrollRect>("drag_scroll_rect", obj("canvas"));
        },
        ["FunctionDEMO"] = () => child<FunctionDEMO>("function_demo"),
    };

    // The main scene's detect and player managers, and the test script T with its fields dm and pm set to them.
    static T detection<T>(string name) where T : Component {
        var (dm, pm) = MainScene.detection();
        var test = child<T>(name);
        set(test, "dm", dm);
        set(test, "pm", pm);
        return test;
    }
}
