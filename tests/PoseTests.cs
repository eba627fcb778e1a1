// The pose pipeline in the test process: recorded poses replayed onto player 0's bones (as the host's
// `perform` does) and detected by DetectManager.detectCore; the expert meeting's statistics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PoseTests {
    static readonly List<Pose> poses = Enum.GetValues(typeof(Pose)).Cast<Pose>().Where(pose => pose != Pose.None).ToList();

    // The detect manager with every pose's standards, and player 0 standing still (as None's first
    // frame), its data in a file of its own that the test deletes.
    static (DetectManager, Player) detection() {
        EngineHost.beginScene();
        var pm = new GameObject("player_manager").AddComponent<PlayerManager>();
        var player = new GameObject("player").AddComponent<Player>();
        player.transform.SetParent(pm.transform, false);
        foreach (var bone in MultiPosture.loadMultiPosture("", Pose.None).Result[0][0].skeletons) {
            var go = new GameObject(bone.Key.ToString());
            go.transform.SetParent(player.transform, false);
            go.transform.localPosition = bone.Value;
        }
        var dm = new GameObject("detect_manager").AddComponent<DetectManager>();
        dm.pm = pm;
        EngineHost.loadScene("pose_test");
        EngineHost.frame();
        dm.loadMultiPostures(Enum.GetValues(typeof(PoseLabel)).Cast<PoseLabel>().ToList());
        player.setId("pose_test");
        return (dm, player);
    }

    static string playerFile() => Path.Combine(Application.streamingAssetsPath, "PlayerData",
        ConfigData.area_code, ConfigData.school_code, ConfigData.class_code, "pose_test.txt");

    // Moves the player's bones through recording n of the pose, detecting after each frame.
    static void perform(Player player, Pose pose, int n, Action detect) {
        foreach (Posture posture in MultiPosture.loadMultiPosture("", pose).Result[n]) {
            foreach (var bone in posture.skeletons) player.getBoneTransform((int)bone.Key).localPosition = bone.Value;
            detect();
        }
    }

    [Fact]
    public void aReplayedPoseMatchesThatPoseAndAStillPlayerNothingInBothModes() {
        var (dm, player) = detection();
        try {
            foreach (DetectMode mode in new[] { DetectMode.Training, DetectMode.Testing }) {
                dm.detect_mode = mode;
                dm.startRecord();
                for (int i = 0; i < 10; i++) dm.detectCore(player, poses, 0, false);
                Assert.Equal((mode, Pose.None), (mode, player.getMatchedPose()));
                foreach (Pose pose in poses) {
                    for (int n = 0; n < 2; n++) {
                        dm.startRecord();
                        // The pose is tried last: a match of any other pose would come first.
                        var tried = poses.Where(other => other != pose).Append(pose).ToList();
                        perform(player, pose, n, () => dm.detectCore(player, tried, 0, false));
                        Assert.Equal((mode, pose, n, pose), (mode, pose, n, player.getMatchedPose()));
                    }
                }
                dm.stopRecord(false);
            }
        } finally {
            File.Delete(playerFile());
        }
    }

    [Fact]
    public void toModifyLowersTheUnreachedThresholdsDownToMinThresholdWhenEnabled() {
        var (dm, player) = detection();
        var jump = new List<Pose> { Pose.Jump };
        try {
            dm.startRecord();
            ConfigData.enable_IRT_modify = false;
            dm.detectCore(player, jump, 0, true);
            Assert.All(player.getThreshold(Pose.Jump), threshold => Assert.Equal(ConfigData.init_threshold, threshold));
            ConfigData.enable_IRT_modify = true;
            // 1 - 0.4 is 12 steps of 0.05: 20 calls go past it.
            for (int i = 0; i < 20; i++) dm.detectCore(player, jump, 0, true);
            float[] thresholds = player.getThreshold(Pose.Jump);
            Assert.All(thresholds, threshold => Assert.True(threshold >= ConfigData.min_threshold));
            Assert.Equal(ConfigData.min_threshold, thresholds.Min());
            Assert.Equal(Pose.None, player.getMatchedPose());
            dm.stopRecord(false);
        } finally {
            ConfigData.enable_IRT_modify = true;
            File.Delete(playerFile());
        }
    }

    // The mend of Asymptomatic: each run appends a line, and the laboratory loads the last one.
    [Fact]
    public void theExpertMeetingsStatisticsLoadIntoTheLaboratoryAfterASecondRun() {
        string path = Path.Combine(Application.streamingAssetsPath, "asymptomatic.txt");
        byte[] shipped = File.ReadAllBytes(path);
        try {
            int lines = File.ReadAllLines(path).Length;
            for (int run = 0; run < 2; run++) {
                EngineHost.beginScene();
                new GameObject("expert_meeting").AddComponent<ExpertMeeting>();
                EngineHost.loadScene("ExpertMeeting");
                EngineHost.runSeconds(0.5f);
            }
            Assert.Equal(lines + 2, File.ReadAllLines(path).Length);
            var laboratory = new WuhanLaboratory();
            laboratory.reset();
            laboratory.pcrTest(Pose.Squat, Asymptomatic.load().getMean(Pose.Squat, true));
            Assert.Equal(Pose.Squat, laboratory.pcrResult());
        } finally {
            File.WriteAllBytes(path, shipped);
        }
    }
}
