// The editor in the main scene: the designer login opens it; the stories, a story's games and a game's
// configuration are edited by typed commands (a file dialog takes the next line) and saved to the configs.
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

public class EditorTests {
    /// <summary>
    /// Each line is one command to the host, and the trailing wait gives the scene time to settle
    /// before the commands that every test here appends.
    /// </summary>
    const string designer_login = "select select_class zebra\nselect select_user 9527\nclick ok_button\nwait 0.2\n";

    /// <summary>
    /// Reads a saved config from the run's own program copy. The path parts get StreamingAssets in
    /// front, so load(run, "StoryConfig", "SampleStory.txt") reads
    /// StreamingAssets/StoryConfig/SampleStory.txt, and Newtonsoft turns its JSON into T.
    /// </summary>
    static T load<T>(HostRun run, params string[] path) =>
        JsonConvert.DeserializeObject<T>(File.ReadAllText(run.path(new[] { "StreamingAssets" }.Concat(path).ToArray())));

    /// <summary>
    /// Removes the one sample story, adds Forest with an image picked through the file dialog, and
    /// saves. It then checks both the saved ProjectConfig and the story list the entrance offers.
    /// </summary>
    [Fact]
    public void designerEditsTheStoriesAndTheEntranceListsTheSavedOnes() {
        var run = new HostRun();
        // The line after click story_image_btn is the path the file dialog takes. The first show
        // captures the sample story before its removal, the second captures the new row, and show
        // select_story comes after the save and its wait.
        string output = run.run("main", designer_login +
            "show story_container\nclick story_remove\nclick add_story\ntype story_name Forest\n" +
            "click story_image_btn\nStreamingAssets/Images/tree.png\nshow story_container\nclick project_save\nwait 0.2\nshow select_story\n");
        Assert.Contains("SampleStory/story_name [input \"Sample Story\"]", output);
        Assert.Contains("SampleStory/story_image [input \"Images/story.png\"]", output);
        // The form shows the picked path relative to StreamingAssets, while the saved config below
        // keeps the full path as typed.
        Assert.Contains("story_image [input \"Images/tree.png\"]", output);
        // Assert.Single also proves the removal: only the new story is left in stages.
        var story = Assert.Single(load<ProjectConfig>(run, "ProjectConfig.txt").stages);
        // image_size is the picked image's size joined by an underscore. The same tree.png shows
        // as a 2x4 image in the played game of the config test below.
        Assert.Equal(("Forest", "StreamingAssets/Images/tree.png", "2_4"), (story.story_name, story.image_path, story.image_size));
        // The entrance's dropdown lists Forest and nothing else after the placeholder entry, so it
        // reads the project config just saved.
        Assert.Contains("select_story [dropdown === 選擇故事 === (=== 選擇故事 === | Forest)]", output);
    }

    [Fact]
    public void designerEditsAStorysGamesAndSavesTheStoryConfig() {
        var run = new HostRun();
        // Counted before the run, because the last assertion expects exactly one more file here.
        int games_before = Directory.GetFiles(run.path("StreamingAssets", "GameConfig")).Length;
        // Six game_remove clicks clear the sample story's games, and the Single assertion below
        // needs none left. The type goes to Single before Anime: choosing Single writes a new game
        // config file, while the saved game stays Anime.
        string output = run.run("main", designer_login + "click SampleStory/story_edit\nwait 0.2\nshow game_container\n" +
            string.Concat(Enumerable.Repeat("click game_remove\n", 6)) +
            "click add_game\ntype game_name Intro\nselect game_type Single\nselect game_type Anime\n" +
            "click anime_btn\nStreamingAssets/Video/intro.mp4\nshow game_container\nclick story_save\n");
        Assert.Contains("SampleChoice/game_name [input \"Left or right\"]", output);
        // The dropdown shows the selected type first, then its options in order.
        Assert.Contains("SampleChoice/game_type [dropdown Choice (Anime | Single | Choice)]", output);
        Assert.Contains("anime_file [input \"Video/intro.mp4\"]", output);
        // The new game is the only one saved in the story's config.
        var game = Assert.Single(load<StoryConfig>(run, "StoryConfig", "SampleStory.txt").games);
        Assert.Equal(("Intro", GameType.Anime, "StreamingAssets/Video/intro.mp4"), (game.game_name, game.game_type, game.file_path));
        // Choosing Single wrote the new game's configuration.
        Assert.Equal(games_before + 1, Directory.GetFiles(run.path("StreamingAssets", "GameConfig")).Length);
    }

    [Fact]
    public void designerEditsAGameConfigThatTheGamePlayedAfterwardsUses() {
        var run = new HostRun();
        // Opens SampleSingleStill's form, changes fields, and replaces both kvs rows with one
        // squat row. It ends with one extra round and a fresh subview row whose second button gets
        // an empty dialog line. It then saves game, story and project, signs in as lion/446 and
        // plays, so the game reads the saved file.
        string output = run.run("main", designer_login + "click SampleStory/story_edit\nwait 0.2\n" +
            "click SampleSingleStill/game_edit\nwait 0.2\nshow config_editor\n" +
            "select config_scene_type XAxis\ntoggle shuffle on\ntype total_time 90\ntype correct_music_volume 150\n" +
            "click correct_image_btn\nStreamingAssets/Images/tree.png\n" +
            "click kvs_remove\nclick kvs_remove\nclick add_kvs\nclick kvs_key_btn\nStreamingAssets/Images/question_squat.png\n" +
            "select kvs_label Squat\nclick add_round_subview\nclick add_round_subview\nclick remove_round_subview\n" +
            "click add_subview_row\nclick subview_remove\nclick add_subview_row\n" +
            "click subview_btn1\nStreamingAssets/Images/tree.png\nclick subview_btn2\n\nclick subview_btn3\nStreamingAssets/Images/tree.png\n" +
            "show config_editor\nclick game_save\nclick story_save\nclick project_save\nwait 0.2\n" +
            "select select_class lion\nselect select_user 446\nselect select_story Sample Story\nclick ok_button\nwait 8\nshow x_axis\n");
        // Loaded into the form: the kvs rows, the feedback files and volumes, the times.
        Assert.Contains("kvs_key_file [input \"Images/question_jump.png\"]", output);
        Assert.Contains("kvs_label [dropdown Squat (", output);
        Assert.Contains("correct_music_file [input \"Music/correct.wav\"]", output);
        // The form's loaded volume, before the typed 150.
        Assert.Contains("correct_music_volume [input \"70\"]", output);
        Assert.Contains("total_time [input \"120\"]", output);
        // Typing 150 leaves 100 in the field, so the volume is capped at 100.
        Assert.Contains("correct_music_volume [input \"100\"]", output);

        var config = load<GameConfigRecorder>(run, "GameConfig", "SampleSingleStill.txt");
        // feedback_volumes[0] is the correct feedback's volume, saved as the capped 100.
        Assert.Equal((SceneType.XAxis, true, 90f, 100f), (config.scene_type, config.shuffle, config.total_time, config.feedback_volumes[0]));
        Assert.Equal(new[] { "StreamingAssets/Images/question_squat.png" }, config.keys);
        // The key's size comes from question_squat.png, as the story image's size did.
        Assert.Equal(new[] { "4_3" }, config.key_sizes);
        Assert.Equal(PoseLabel.Squat, Assert.Single(config.values).left);
        // The two tree.png picks share one entry, and the empty dialog line saves an empty path
        // with an empty size.
        Assert.Equal(new[] { "StreamingAssets/Images/tree.png", "" }, config.subview_images);
        Assert.Equal(new[] { "2_4", "" }, config.subview_image_sizes);
        // The one subview row maps its three buttons to image entries. Buttons 1 and 3 point at
        // entry 0 (tree.png), and button 2 points at entry 1, the empty path.
        Assert.Equal(new[] { 0, 1, 0 }, Assert.Single(config.subview_image_indexs));
        // Entry 0 of the feedback arrays is the correct image picked with correct_image_btn.
        Assert.Equal(("StreamingAssets/Images/tree.png", "2_4"), (config.feedback_images[0], config.feedback_sizes[0]));
        // The game played afterwards scrolls along the x axis with the chosen subview image (2x4).
        Assert.Contains("canvas/subview/x_axis/subview_image(Clone) [image 2x4]", output);
    }

    [Fact]
    public void designerLeavesNumericFieldsEmptyOrNonNumericAndTheGameConfigIsStillSaved() {
        var run = new HostRun();
        // The space after round_time makes an empty entry. The scale entry "abc" is no number, and
        // bgm_volume gets a valid 50.
        string output = run.run("main", designer_login + "click SampleStory/story_edit\nwait 0.2\n" +
            "click SampleSingleStill/game_edit\nwait 0.2\ntype total_time x\ntype round_time \ntype scale abc\ntype bgm_volume 50\n" +
            "show total_time\nclick game_save\n");
        // An entry that is no number ends as the field's minimum; the count that is none keeps its value.
        Assert.Contains("total_time [input \"0\"]", output);
        var config = load<GameConfigRecorder>(run, "GameConfig", "SampleSingleStill.txt");
        // total_time "x" and the empty round_time both save as 0, single_scale keeps 1, and
        // background_volumn takes 50.
        Assert.Equal((0f, 0f, 1, 50f), (config.total_time, config.round_time, config.single_scale, config.background_volumn));
    }
}
