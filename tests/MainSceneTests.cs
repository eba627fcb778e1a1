// The main scene's game side: the entrance, the sample story played by performed poses, the records,
// the keys, and the hint videos.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class MainSceneTests {
    /// <summary>
    /// There is no wait after ok_button, so each test adds its own before performing.
    /// </summary>
    const string sign_in = "select select_class lion\nselect select_user 446\nselect select_story Sample Story\nclick ok_button\n";

    // samples/play.txt: signs in as lion/446 and plays the sample story back to the entrance.
    static readonly string play_script =
        File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "samples", "play.txt"));

    // The output after the last "> show" line.
    static string lastShow(string output) => output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));

    [Fact]
    public void entranceFillsItsDropdownsWarnsWithoutAStoryAndSignsIn() {
        // The first ok_button click comes before any story is chosen and gives the warning checked
        // below. The second click, after the story, signs in.
        string output = new HostRun().run("main",
            "show entrance\nselect select_class lion\nselect select_user 446\nshow select_user\nclick ok_button\n" +
            "select select_story Sample Story\nclick ok_button\nwait 0.5\nshow\n");
        // The class options may come in either order.
        Assert.Matches(@"select_class \[dropdown === 選擇班級 === \(=== 選擇班級 === \| (lion \| zebra|zebra \| lion)\)\]", output);
        Assert.Contains("select_story [dropdown === 選擇故事 === (=== 選擇故事 === | Sample Story)]", output);
        // The chosen user becomes the dropdown's shown value.
        Assert.Contains("select_user [dropdown 446 (=== 選擇使用者 === | 446)]", output);
        Assert.Contains("尚未選擇故事", output);
        Assert.DoesNotContain("canvas/entrance", lastShow(output));
        Assert.Contains("canvas/player_renderer", lastShow(output));
    }

    [Fact]
    public void theSampleStoryPlaysItsStagesToTheScoreBoardsAndBackToTheEntrance() {
        string output = new HostRun().run("main", play_script);
        var stages = new[] { "onAnime: StreamingAssets/Video/intro.mp4", "path: SampleSingleStill", "path: SampleSingleScroll",
            "path: SampleChoice", "path: G3S0C1_RedHat1", "path: G3S3C2_SnowWhite2" };
        // Every stage must appear, and their positions must ascend, so the games run in this
        // order.
        var at = stages.Select(stage => output.IndexOf(stage, StringComparison.Ordinal)).ToList();
        Assert.DoesNotContain(-1, at);
        Assert.Equal(at.OrderBy(i => i), at);
        Assert.Contains("matched: True, in-time: True", output);
        Assert.Contains("Time Is Up!", output);
        foreach (string image in new[] { "Correct", "Wrong", "Success", "Fail" })
            Assert.Contains($"onSwitchSprite anchor: {image}, command: on", output);
        // The scrolling game shows its subview images at 4x3.
        Assert.Contains("x_axis/subview_image(Clone) [image 4x3]", output);
        // The avatar moves from the center to one side on a choice.
        Assert.Matches("center-(left|right)->to (left|right)", output);
        // The stars of each game, as GameProject.game_scores adds them: one still round of two passed.
        Assert.Contains("anchor: Jump or squat, label: None, score: 2", output);
        Assert.Contains("canvas/score_board/star2", output);
        Assert.Contains("canvas/score_board/grid/cell1/Label \"雙腳跳\"", output);
        // Each of the four games scores from 1 to 3 stars.
        foreach (string game in new[] { "Along the road", "Left or right", "Count the apples", "Back to stone" })
            Assert.Matches($"anchor: {game}, label: None, score: [123]", output);
        // The run ends back at the entrance.
        Assert.Contains("canvas/entrance/ok_button", lastShow(output));
    }

    [Fact]
    public void aGameWhoseBackgroundImageIsMissingStillPlays() {
        var run = new HostRun();
        // Deleted only in this run's copy of the program.
        File.Delete(run.path("StreamingAssets", "Images", "background.png"));
        string output = run.run("main", sign_in + "wait 6\nperform Jump\nwait 0.4\nshow\n");
        // The correct feedback still shows after the Jump.
        Assert.Contains("canvas/correct_image [image 4x4]", output);
    }

    [Fact]
    public void anAnsweredQuestionSavesARecordLineAndThePlayersThresholds() {
        var run = new HostRun();
        // The wait after the show lets the unanswered squat time out and the records be written.
        string output = run.run("main", sign_in + "wait 6\nperform Jump\nwait 0.4\nshow\nwait 10\n");
        Assert.Contains("canvas/correct_image [image 4x4]", output);
        Assert.Contains("audio_manager [playing background] [playing correct]", output);
        // Records land under this run's HOME, in one folder per class and user.
        string folder = Path.Combine(run.home, "Somatosensory", "Data", "Somatosensory", "51", "SampleSchool", "lion", "446");
        var records = RecordData.loadRecordDatas(Assert.Single(Directory.GetFiles(folder)));
        // The jump answered, then the squat timed out.
        Assert.Equal(new[] { PoseLabel.Jump, PoseLabel.Squat }, records.Select(record => record.labels.Single()).ToArray());
        var player = JsonConvert.DeserializeObject<PlayerData>(
            File.ReadAllText(run.path("StreamingAssets", "PlayerData", "51", "SampleSchool", "lion", "446.txt")));
        // At least one squat threshold has dropped below 1.
        Assert.Contains(player.thresholds[Pose.Squat], threshold => threshold < 1);
    }

    [Fact]
    public void aSingleGameAsksEveryQuestionOfARoundAndTheScoreBoardCountsEachAnswer() {
        var run = new HostRun();
        // single_scale 2: two rounds, [Jump, Jump] and [Squat, Squat].
        string config = run.path("StreamingAssets", "GameConfig", "SampleSingleStill.txt");
        // The JSON text is edited directly, so the match needs the compact "single_scale":1 as the
        // file stores it.
        File.WriteAllText(config, File.ReadAllText(config).Replace("\"single_scale\":1", "\"single_scale\":2"));
        // Each wait lets the answered question end before the next perform.
        string output = run.run("main", sign_in + "wait 6\nperform Jump\nwait 3\nperform Jump\nwait 4\nperform Squat\nwait 3\n" +
            "perform Squat\nwait 4\nshow score_board\n");
        // The host logs each question as it is asked, and the four must all appear in this order.
        var asked = new[] { "round: 0, number: 0", "round: 0, number: 1", "round: 1, number: 0", "round: 1, number: 1" }
            .Select(question => output.IndexOf("gamePlayingDefault | " + question, StringComparison.Ordinal)).ToList();
        Assert.DoesNotContain(-1, asked);
        Assert.Equal(asked.OrderBy(i => i), asked);
        // Each cell counts the two answers of its pose.
        Assert.Contains("canvas/score_board/grid/cell1/Count \" 2\"", lastShow(output));
        Assert.Contains("canvas/score_board/grid/cell2/Count \" 2\"", lastShow(output));
    }

    [Fact]
    public void aSecondChildSignedInTheSameRunPlaysAndRecordsAsThemselves() {
        var run = new HostRun();
        string users = run.path("StreamingAssets", "PlayerData", "51", "SampleSchool", "lion");
        // The copy gives user 447 player data of its own.
        File.Copy(Path.Combine(users, "446.txt"), Path.Combine(users, "447.txt"));
        // play_script takes the first child back to the entrance, and then 447 signs in and
        // answers once.
        string output = run.run("main", play_script + sign_in.Replace("446", "447") + "wait 6\nperform Jump\nwait 10\n");
        string second = output.Substring(output.IndexOf("> select select_user 447", StringComparison.Ordinal));
        // Only output after 447's sign-in is checked, and it must name 447's file and never 446's.
        Assert.Contains(Path.Combine(users, "447.txt"), second);
        Assert.DoesNotContain(Path.Combine(users, "446.txt"), second);
        string records = Path.Combine(run.home, "Somatosensory", "Data", "Somatosensory", "51", "SampleSchool", "lion", "447");
        Assert.Equal(new[] { PoseLabel.Jump, PoseLabel.Squat },
            RecordData.loadRecordDatas(Assert.Single(Directory.GetFiles(records))).Select(record => record.labels.Single()).ToArray());
        var player = JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(Path.Combine(users, "447.txt")));
        Assert.Contains(player.thresholds[Pose.Squat], threshold => threshold < 1);
    }

    [Fact]
    public void backToStoneMovesTheAvatarOnALeftChoiceAndOnARightChoice2Point5SecondsLater() {
        // The script is cut just before its Back to stone marker, so the performs appended here
        // answer that game.
        string until_back_to_stone = play_script.Substring(0, play_script.IndexOf("# \"Back to stone\"", StringComparison.Ordinal));
        string output = new HostRun().run("main", until_back_to_stone + "wait 3\nperform Jump\nwait 2.5\nperform Squat\nwait 2\n");
        string game = output.Substring(output.IndexOf("path: G3S3C2_SnowWhite2", StringComparison.Ordinal));
        int left = game.IndexOf("center-left->to left", StringComparison.Ordinal);
        Assert.NotEqual(-1, left);
        // The right move must come after the left one.
        Assert.Contains("center-right->to right", game.Substring(left));
    }

    [Fact]
    public void gTogglesThePlayerViewAndCtrlQQuits() {
        string output = new HostRun().run("main", sign_in + "wait 0.5\nkey G\nshow player_renderer\nkey G\nshow player_renderer\n" +
            "key LeftControl+Q\nshow\n");
        // The pieces after the two echoes hold the listing after the first G and after the second.
        var shows = output.Split(new[] { "> show player_renderer" }, StringSplitOptions.None);
        Assert.DoesNotContain("canvas/player_renderer", shows[1]);
        Assert.Contains("canvas/player_renderer", shows[2]);
        Assert.DoesNotContain("> show   ", output);
    }

    [Fact]
    public void selectHintShowsTheHintVideosAndStopVideoHidesThem() {
        EngineHost.beginScene();
        // Builds and loads the main scene in the test process, and one frame lets its objects
        // start.
        MainScene.build();
        EngineHost.loadScene("main");
        EngineHost.frame();
        // The first object carrying a View.
        var view = EngineHost.allObjects().Select(go => go.GetComponent<View>()).First(found => found != null);
        view.selectHint(PoseLabel.Jump, PoseLabel.Squat);
        Assert.True(view.hm.left_hint.activeInHierarchy && view.hm.right_hint.activeInHierarchy);
        // The hint clips are named after the labels asked for.
        Assert.Equal(("Jump", "Squat"), (view.hm.left_video.clip.name, view.hm.right_video.clip.name));
        view.stopVideo();
        Assert.False(view.hm.left_hint.activeInHierarchy || view.hm.right_hint.activeInHierarchy);
    }
}
