// The rules of the game's helpers that would break a job when wrong: NumList's two forms and statistics
// (ExpertMeeting, DetectManager), GaussianDistribution after truncation (WuhanLaboratory), the
// AudioManager channels (the games' sounds), Utils' printing, ranges and shuffles, and the choice
// questions' option pairs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSharpExpansion;
using UnityEngine;
using Xunit;

public class HelperTests {
    [Fact]
    public void numListWindowDropsTheOldestWhileTheListFormGrows() {
        // A NumList given a length starts as that many zeros and keeps only that many: adding 1 to
        // 4 into three slots leaves [2, 3, 4].
        var window = new NumList<float>(3);
        // The ToString argument is the number of decimals printed.
        Assert.Equal("[0.0, 0.0, 0.0]", window.ToString(1));
        foreach (float value in new[] { 1f, 2f, 3f, 4f }) window.Add(value);
        Assert.Equal("[2.0, 3.0, 4.0]", window.ToString(1));
        // A null argument gives the growing form: it starts empty and each Add appends.
        var list = new NumList<double>(null);
        Assert.Equal(0, list.Length());
        foreach (double value in new[] { 1d, 2d, 3d, 4d }) list.Add(value);
        Assert.Equal("[1.00, 2.00, 3.00, 4.00]", list.ToString(2));
    }

    [Fact]
    public void numListMeanAndPopulationStdAreRoundedAndMaxAndMinusWorkPerElement() {
        var values = new NumList<double>(new[] { 1d, 2d, 2d });
        // The sum is 5 and 5 / 3 = 1.666..., rounded to 2 places gives 1.67.
        Assert.Equal(1.67, values.Mean(2));
        // Deviations from 1.667 are -0.667, 0.333 and 0.333. Their squares sum to 0.667, and
        // dividing by 3 gives 0.222, whose root is 0.471.
        Assert.Equal(0.471, values.Std(3));  // the sample std would be 0.577
        // GetMaxValueIndex returns (index, value), and on a tie it gives the first index: 0.9 sits
        // at 1 and 3, so the result is 1.
        Assert.Equal((1, 0.9f), new NumList<float>(new[] { 0.2f, 0.9f, 0.5f, 0.9f }).GetMaxValueIndex());
        var gap = new NumList<float>(new[] { 0.5f, 1f }) - new NumList<float>(new[] { 0.75f, 0.25f });
        // Subtraction works element by element: 0.5 - 0.75 = -0.25 and 1 - 0.25 = 0.75.
        Assert.Equal("[-0.25, 0.75]", gap.ToString(2));
    }

    [Fact]
    public void gaussianPValueIsRenormalisedToTheTruncatedRange() {
        var gd = new GaussianDistribution(0.9, 0.2, 10000);
        // At the mean the p value is one half.
        Assert.Equal(0.5, gd.GetPValue(0.9), 4);
        gd.Truncated(0, 1);
        // (Phi(0) - Phi(-4.5)) / (Phi(0.5) - Phi(-4.5))
        Assert.Equal(0.7231, gd.GetPValue(0.9), 4);
        // Values outside the truncated range clamp to 0 below and 1 above.
        Assert.Equal((0d, 1d), (gd.GetPValue(-0.1), gd.GetPValue(1.2)));
    }

    [Fact]
    public void audioManagerPlaysMusicOnChannel0AndFeedbackOnChannel1() {
        EngineHost.beginScene();
        var am = new GameObject("audio_manager").AddComponent<AudioManager>();
        EngineHost.loadScene("audio_test");
        AudioClip load(string name) {
            // loadAudioWav returns a task that only completes while engine frames run, hence the
            // frame loop.
            var task = AudioLoader.loadAudioWav(Path.Combine(Application.streamingAssetsPath, "Music", name));
            while (!task.IsCompleted) EngineHost.frame();
            return task.Result;
        }
        AudioClip music = load("background.wav"), correct = load("correct.wav");
        // The manager's two sources in order: index 0 takes looped music, index 1 takes one-shot
        // feedback.
        AudioSource[] channels = am.gameObject.GetComponents<AudioSource>();
        am.playOnLoop(music);
        am.play(correct);
        // As checked below, modifyVolumn sets only channel 1, to 50 / 100 = 0.5, while the music
        // stays at 1.
        am.modifyVolumn(50);
        Assert.True(channels[0].isPlaying && channels[0].loop && channels[0].clip == music && channels[0].volume == 1);
        Assert.True(channels[1].isPlaying && channels[1].clip == correct && channels[1].volume == 0.5f);
        // An empty path in a game config gives a null clip: it silences the channel and plays nothing.
        am.play(null);
        Assert.False(channels[1].isPlaying);
        // fadeOut needs engine time to stop the music, so one second runs before the check.
        am.fadeOut(0);
        EngineHost.runSeconds(1);
        Assert.False(channels[0].isPlaying);
    }

    [Fact]
    public void utilsPrintsInTheBracketFormAndRangesAndShufflesKeepEveryElement() {
        Assert.Equal("[Jump, Squat]", Utils.listToString(new List<PoseLabel> { PoseLabel.Jump, PoseLabel.Squat }));
        Assert.Equal("[[1, 2], [3]]", Utils.listToString2(new List<List<int>> { new List<int> { 1, 2 }, new List<int> { 3 } }));
        // Whole floats print without decimals, as 1.
        Assert.Equal("[0.5, 1]", Utils.arrayToString(new[] { 0.5f, 1f }));
        int[] range = Utils.rangeArray(2, 12);
        // The upper bound is excluded: rangeArray(2, 12) holds 2 to 11, ten values.
        Assert.Equal(Enumerable.Range(2, 10), range);
        int[] shuffled = Utils.shuffleArray(range);
        // shuffleArray returns a new array and leaves its input in order.
        Assert.Equal(Enumerable.Range(2, 10), range);
        // Sorted, the shuffle equals the range, so no element was lost or repeated.
        Assert.Equal(range, shuffled.OrderBy(i => i));
        Assert.Equal(range, Utils.shuffleList(range.ToList()).OrderBy(i => i));
    }

    [Fact]
    public void aChoiceQuestionAsksEachRoundWithItsOwnOptionPairAndFallsBackToTheFirstQuestion() {
        var counts = System.Enum.GetValues(typeof(Pose)).Cast<Pose>().ToDictionary(pose => pose, pose => 0);
        var keys = new List<List<Sprite>> { new List<Sprite> { null }, new List<Sprite> { null } };
        var values = new List<Options> { new Options { left = PoseLabel.Jump, right = PoseLabel.Squat }, new Options { left = PoseLabel.Wave, right = PoseLabel.Kick } };
        var question = new ChoiceQuestion(keys, values, null, false, counts);
        // Round 1 asks the second question, whose options come back in either order, so sets are
        // compared.
        var second = question.getDistinguishedPoseLabel(1, 0);
        Assert.Equal(new HashSet<PoseLabel> { PoseLabel.Wave, PoseLabel.Kick }, new HashSet<PoseLabel> { second.Item1, second.Item2 });
        // After one call, labels holds four entries, as many as the two option pairs together.
        Assert.Equal(4, question.labels.Count);
        // Out of range: the first question, its options with its answer.
        var fallback = question.getDistinguishedPoseLabel(5, 5);
        Assert.Equal(new HashSet<PoseLabel> { PoseLabel.Jump, PoseLabel.Squat }, new HashSet<PoseLabel> { fallback.Item1, fallback.Item2 });
        // The fallback equals asking round 0 exactly, order of the pair included.
        Assert.Equal(question.getDistinguishedPoseLabel(0, 0), fallback);
    }
}
