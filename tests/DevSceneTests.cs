// The developer scenes, each started as the README starts it, on a command script: what its script
// prints, shows or writes.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>
/// Each test builds a new HostRun and hands run a scene name and a newline-separated command
/// script, then checks the text run returns or the files found through run.home and run.path.
/// </summary>
public class DevSceneTests {
    // The record folder DBManager uploads, under the run's HOME (ConfigData.record_root).
    static string recordFolder(HostRun run) => Path.Combine(run.home, "Somatosensory", "Data", "Somatosensory");

    /// <summary>
    /// Gives an empty array when the folder is absent, so Assert.Single fails on a count of zero
    /// rather than on a missing directory; the search reaches every nested folder.
    /// </summary>
    static string[] records(HostRun run) =>
        Directory.Exists(recordFolder(run)) ? Directory.GetFiles(recordFolder(run), "*.txt", SearchOption.AllDirectories) : new string[0];

    // stubs/bin of this repository: the cmd.exe and powershell.exe stand-ins.
    static string stubs_bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "bin"));

    [Fact]
    public void detectTest1LabelCountsAPerformedJumpAndShowsItsDebugText() {
        var run = new HostRun();
        // A single perform between waits, so every count checked below is 1, and exactly one
        // record file must exist afterwards.
        string output = run.run("DetectTest1Label", "wait 1\nperform Jump 0\nwait 1\nshow\n");
        Assert.Contains("Player 0 matched pose: Jump, count: 1", output);
        Assert.Contains("Target_matched_count Reached!", output);
        Assert.Contains("Matched Count: 1", output);
        Assert.Single(records(run));
    }

    [Fact]
    public void detectTestNLabelsEndsWhenEachLabelIsPerformedTwice() {
        var run = new HostRun();
        string output = run.run("DetectTestNLabels",
            "wait 1\nperform Jump 0\nwait 3\nperform Squat 0\nwait 3\nperform Jump 1\nwait 3\nperform Squat 1\nwait 1\nshow\n");
        Assert.Contains("PoseLabel Reached: Jump", output);
        Assert.Contains("PoseLabel Reached: Squat", output);
        Assert.Contains("Target_matched_count Reached!", output);
        Assert.Contains("Coroutine: False", output);
    }

    [Fact]
    public void detectTesterReportsTheMatchedPoseOfTheTwoLabels() {
        var run = new HostRun();
        // The body stands still on the recording's last posture: the match comes once the thresholds are lowered (after 5 s).
        string output = run.run("DetectTester", "wait 1\nperform Squat 0\nwait 6\n");
        Assert.Contains("index: 0", output);
        Assert.Matches(@"Pose: Squat, Accuracy: \[", output);
        Assert.Matches(@"Pose: Jump, Accuracy: \[", output);
        Assert.Single(records(run));
    }

    [Fact]
    public void utilsSceneReplaysEveryFrameOfAHopRightRecordingOnN() {
        var run = new HostRun();
        string output = run.run("UtilsScene", string.Concat(Enumerable.Repeat("key N\n", 30)));
        // The HopRight record path is read from the scene's own output, and the expected frame
        // count comes from loading that same file, so the check follows whatever recording the
        // scene picks.
        string path = Regex.Match(output, @"path: (.*HopRight.*\.txt)").Groups[1].Value.Trim();
        int frames = RecordData.loadRecordData(path).getPostureNumber();
        Assert.Contains($"Replay finished at {frames} frame.", output);
    }

    [Fact]
    public void expertMeetingWritesThePoseStatistics() {
        var run = new HostRun();
        // Deleting first makes the file read below the one this run wrote; File.Delete does not
        // throw when the file is already absent.
        File.Delete(run.path("StreamingAssets", "asymptomatic.txt"));
        run.run("ExpertMeeting", "wait 2\n");
        string statistics = File.ReadAllText(run.path("StreamingAssets", "asymptomatic.txt"));
        // Every Pose name except None must appear somewhere in the statistics text.
        foreach (Pose pose in Enum.GetValues(typeof(Pose)))
            if (pose != Pose.None) Assert.Contains(pose.ToString(), statistics);
    }

    [Fact]
    public void subSceneTestLaysOutTheXTrackAndDDestroysIt() {
        var run = new HostRun();
        string output = run.run("SubSceneTest", "wait 1\nshow x_axis\nkey X\nwait 3\nkey H\nkey W\nkey S\nkey D\nwait 1\nshow x_axis\n");
        // Splitting on the echoed "> key D" separates the show before D, which must list an image,
        // from the one after it, which must not; without that marker parts has one element and
        // parts[1] throws.
        string[] parts = output.Split(new[] { "> key D" }, StringSplitOptions.None);
        Assert.Contains("[image", parts[0]);
        Assert.DoesNotContain("[image", parts[1]);
    }

    [Fact]
    public void gameConfigTestWritesTheRedHatStory() {
        var run = new HostRun();
        run.run("GameConfigTest", "wait 1\nkey W\nkey S\nkey D\n");
        string story = File.ReadAllText(run.path("StreamingAssets", "StoryConfig", "RedHat.txt"));
        Assert.Contains("RedHatStory1.mp4", story);
        Assert.Contains("RedHatStory5.mp4", story);
    }

    [Fact]
    public void testSceneShowsTheSubviewTagsAndTheGameErrors() {
        var run = new HostRun();
        string output = run.run("Test", "wait 0.1\n");
        Assert.Contains("1011: SingleMotionlessShuffle", output);
        Assert.Contains("2300: ChoiceZAxisUnshuffleUnmovable", output);
        // The expected messages come from Errors.game_error_msg_dict, so the check follows changes
        // to their wording; they must appear after "| ", joined by ", " in this order.
        string no_image = Errors.game_error_msg_dict[GameError.NoBackgoundImage], no_keys = Errors.game_error_msg_dict[GameError.NoKeys];
        Assert.Contains($"| {no_image}, {no_keys}", output);
    }

    [Fact]
    public void testRoundKvsPanelPrintsTheRoundsOfTheLoadedConfig() {
        var run = new HostRun();
        string output = run.run("TestRoundKVSPanel", "wait 1\nkey B\n");
        Assert.Contains("Round 0, key 1: StreamingAssets/Images/question_b.png", output);
        Assert.Contains("Round 0, value : Action | left: Jump, right: Squat", output);
        Assert.Contains("Round 0, sprite value 3: StreamingAssets/Images/option_a.png", output);
    }

    [Fact]
    public void testRoundSubviewPanelPrintsTheSubviewsOfTheLoadedConfig() {
        var run = new HostRun();
        string output = run.run("TestRoundSubviewPanel", "wait 1\nkey B\n");
        Assert.Contains("round 0 has 3 subviews (1 rows)", output);
        Assert.Contains("round 1 has 3 subviews (1 rows)", output);
    }

    [Fact]
    public void testScoreBoardGridFitsTheColumnsToTheCells() {
        var run = new HostRun();
        string output = run.run("TestScoreBoardGrid", "wait 0.1\nkey Space\nshow grid\n");
        var counts = Regex.Match(output, @"Cell Count: (\d+), Column Count: (\d+)");
        int cells = int.Parse(counts.Groups[1].Value), columns = int.Parse(counts.Groups[2].Value);
        // Columns must be the ceiling of the square root of the cell count: 10 cells give sqrt
        // 3.16, so 4 columns, and a cell width of 900 / 4 = 225 by integer division.
        Assert.Equal((int)Math.Ceiling(Math.Sqrt(cells)), columns);
        Assert.Contains($"new_cell_width: {900 / columns}", output);
        // There must be one grid/cellN/Label line per cell in the show grid output.
        Assert.Equal(cells, Regex.Matches(output, @"grid/cell\d/Label").Count);
    }

    [Fact]
    public void refTestPutsTheChosenFileIntoTheField() {
        var run = new HostRun();
        string output = run.run("RefTest", "click file_btn\n/pictures/tree.png\nkey S\nshow file_path\n");
        // The path line typed after the click must come back on its own line, and the field must
        // show it without the leading slash.
        Assert.Contains("\n/pictures/tree.png", output);
        Assert.Contains("[input \"pictures/tree.png\"]", output);
    }

    [Fact]
    public void dropdownTestRefillsTheUsersOfTheChosenClass() {
        var run = new HostRun();
        string output = run.run("DropdownTest", "select class_dropdown B\nshow user_dropdown\n");
        Assert.Contains("[dropdown 4 (4 | 5 | 6)]", output);
    }

    [Fact]
    public void dragScrollRectAddsFiveItems() {
        var run = new HostRun();
        string output = run.run("DragScrollRect", "show\n");
        for (int i = 0; i < 5; i++) Assert.Contains($"\"Item {i}\"", output);
    }

    // uploadData types the uploader's command into cmd.exe, which returns at once: the report comes later.
    [Fact]
    public void functionDemoUploadsTheRecordsThroughCmd() {
        var run = new HostRun();
        // A minimal record in the nested folders under the record folder, so the uploader's report
        // can be matched against its full path.
        string record = Path.Combine(recordFolder(run), "51", "SampleSchool", "lion", "446", "1.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(record));
        File.WriteAllText(record, "{}\n");
        run.run("FunctionDEMO", "wait 0.1\n", stubs_bin);
        string log = run.path("StreamingAssets", "uploadToMySQL.log");
        // Polls up to 100 times at 100 ms, about 10 s, until the log mentions record files; after
        // a timeout the assertion below still runs, and it fails or throws if the log is absent.
        for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("record files")); i++) Thread.Sleep(100);
        Assert.Contains(record + "\n1 record files", File.ReadAllText(log));
    }

    [Fact]
    public void uploadUsersDataRunsTheUploaderThroughPowershell() {
        var run = new HostRun();
        string record = Path.Combine(run.home, "data", "1.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(record));
        File.WriteAllText(record, "{}\n");
        string path = Environment.GetEnvironmentVariable("PATH");
        // The ':' separator puts stubs_bin ahead of the inherited PATH; finally restores the old
        // value even if the upload throws, and a null PATH is removed again by
        // SetEnvironmentVariable.
        Environment.SetEnvironmentVariable("PATH", stubs_bin + ":" + path);
        try {
            DBManager.UploadUsersData(run.path("StreamingAssets", "uploadToMySQL.exe"), Path.Combine(run.home, "data"));
        } finally {
            Environment.SetEnvironmentVariable("PATH", path);
        }
        // The log is read right after the call returns, with no polling as in the cmd test.
        Assert.Contains(record + "\n1 record files", File.ReadAllText(run.path("StreamingAssets", "uploadToMySQL.log")));
    }
}
