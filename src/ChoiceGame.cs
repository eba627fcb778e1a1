/*
 * Runs a pose-driven two-choice game: initQuestion builds a ChoiceQuestion and binds the delegate
 * hooks (game loop, selection, judging, feedback) either to a customization or to the default
 * methods here. gamePlayingDefault is the main coroutine; for each round it may show scene images,
 * then for each trial it shows a question and two options and hands pose detection to dm through
 * detectDefault. It waits until `matched` is set or time runs out. A match comes in through
 * onMatchedListener, which starts processAfterMatched in a separate coroutine to select, judge and
 * give feedback. afterFeedbackDefault then clears is_feedbacking, which releases the main loop to
 * the next trial; the two coroutines coordinate only through shared fields such as round, number,
 * NUMBER, options, matched and is_feedbacking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using static ChoiceQuestion;
using static CustomizationData;
using static Customization;
using static Utils;
using static UnityEngine.Application;

public partial class ChoiceGame : GameManager
{

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void Update()
    {
        base.Update();


        // Keyboard shortcuts trigger the same main-view moves and Z-track steps as a selection,
        // independent of pose detection.
        if (Input.GetKeyDown(KeyCode.R))
        {
            View.onMoving.Invoke("right"); // 主番移动。
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            View.onMoving.Invoke("left"); // 主番移动。

        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            subview.forwardZTrack();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            subview.backwardZTrack();
        }

    }

    public override void OnGUI()
    {
        base.OnGUI();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    // =========================== //

    // Game initialization
    public override void initQuestion()
    {
        log();
        // Built from config plus player 0's cumulative pose counts; only player 0's counts are
        // passed, even with several players.
        question = new ChoiceQuestion(config.sprite_keys, config.values, config.sprite_values, config.shuffle, pm.getPlayer(0).getCumCountDict());
        log("answers: " + listToString2(question.getAnswers()));

        // For shuffle
        if (config.shuffle)
        {
            // Kept so gamePlayingDefault can reorder scene_images to match the question order; it
            // is only assigned when shuffle is on, and shuffleSceneImages depends on it.
            shuffled_idxs = question.getShuffledIndexes();
            log("shuffled_idxs: " + arrayToString(shuffled_idxs));
        }

        // 设置customize game process
        switch (config.customization)
        {
            // The customized modes bind the hooks in their own init methods.
            case Customization.MemoryStrategy:
                initMemoryStrategyQuestion();
                break;
            case Customization.BacktoStone:
                initBacktoStoneQuestion();
                break;
            // None and any unlisted value fall back to the default hooks; the loop calls these
            // delegates, so each must be bound before play starts.
            case Customization.None:
            default:
                gamePlaying = gamePlayingDefault;
                afterSelection = afterSelectionDefault;
                judgeSelection = judgeSelectionDefault;
                correctFeedback = correctFeedbackDefault;
                wrongFeedback = wrongFeedbackDefault;
                timeIsUpFeedback = timeIsUpFeedbackDefault;
                afterFeedback = afterFeedbackDefault;
                break;

        }
    }

    private int[] shuffled_idxs;
    #region default


    // 这里部分操作不要交给view做，直接用event通知。
    public IEnumerator gamePlayingDefault(string anchor = "")
    {
        log();
        // 提早初始化背景，确保摄像头的图像不会在游戏开始前展示给被试。
        View.onChangeSprite.Invoke(EView.Background, config.background_image);
        ROUND = question.getTotalRound();
        log($"ROUND: {ROUND}, NUMBER: {listToString(question.getTotalNumber())}");
        total_time = 0;
        round = 0;
        round_scores = 0;

        if (config.shuffle)
        {
            shuffleSceneImages();
        }

        // One pass per round (block); total time is reset above, so the limit check can end the
        // game before all rounds are played.
        while (round < ROUND && withinTimeLimit())
        {
            NUMBER = question.getNumber(round);
            each_round_results = new List<bool>();
            round_time = 0;
            number = 0;

            // block game to show images on screen
            if (config.scene_type != SceneType.Motionless &&
                config.scene_images.Count >= round + 1)
            {
                // The wait below only ends when is_blocking is cleared outside this method. The
                // `Count >= round + 1` test skips this step for rounds without images: with 2
                // image lists, round 2 goes straight to its trials.
                is_blocking = true;
                switch (config.scene_type)
                {
                    case SceneType.XAxis:
                        subview.addAndLocateXComponents(config.scene_images[round], config.n_forward);
                        break;
                    case SceneType.YAxis:
                        subview.addAndLocateYComponents(config.scene_images[round], config.n_forward);
                        break;
                    case SceneType.ZAxis:
                        subview.addAndLocateZComponents(config.scene_images[round], config.n_forward);
                        break;
                }

                while (is_blocking) yield return new WaitForSeconds(Time.deltaTime);
            }

            // One pass per trial; number is advanced by judgeSelection or the time-out path, not
            // by this loop.
            while (number < NUMBER && withinTimeLimit(true))
            {
                log($"round: {round}, number: {number}");
                number_time = 0; // 每个trial限时standingTime

                // question
                var ques = question.getChoice(round, number);
                View.onSwitchSprite.Invoke(EView.TopScroll, "on");
                View.onChangeSprite.Invoke(EView.TopScroll, ques.Item1.question);
                // The question is shown alone for question_buffer_time before the two options
                // appear.
                yield return timeBuffer(config.question_buffer_time);
                // choice
                View.onSwitchSprite.Invoke(EView.LeftScroll, "on");
                View.onSwitchSprite.Invoke(EView.RightScroll, "on");
                View.onChangeSprite.Invoke(EView.LeftScroll, ques.Item1.left);
                View.onChangeSprite.Invoke(EView.RightScroll, ques.Item1.right);
                // On ZAxis scenes, the option scrolls move to SubView-defined positions and sizes;
                // the else branch restores the origin layout so it doesn't carry over.
                if (config.scene_type == SceneType.ZAxis)
                {
                    View.onLocateSprite.Invoke(EView.LeftScroll, SubView.left_scroll_zaxis);
                    View.onLocateSprite.Invoke(EView.RightScroll, SubView.right_scroll_zaxis);
                    View.onSizeSprite.Invoke(EView.LeftScroll, View.scroll_zaxis_szie);
                    View.onSizeSprite.Invoke(EView.RightScroll, View.scroll_zaxis_szie);

                }
                else
                {
                    View.onLocateSprite.Invoke(EView.LeftScroll, View.left_scroll_origin);
                    View.onLocateSprite.Invoke(EView.RightScroll, View.right_scroll_origin);
                    View.onSizeSprite.Invoke(EView.LeftScroll, View.scroll_origin_szie);
                    View.onSizeSprite.Invoke(EView.RightScroll, View.scroll_origin_szie);

                }

                // Update NUI information
                options = ques.Item2;

                // Update
                log($"number: {number}, left_label: {options.left}, right_label: {options.right}");
                foreach (var player in pm.getPlayers())
                {
                    player.writeGameStage(GameStage.Game2);
                    // Every player is given the same two targets, left first, matching the order
                    // passed to dm below.
                    player.setTargetLabel(new PoseLabel[] { options.left, options.right });
                }


                // Reset before detection starts; a stale true from the previous trial would skip
                // this trial's wait.
                matched = false;
                is_feedbacking = false;
                // 不断检测动作是否正确，按照method2的计算准确度和IRT
                detect_time = 0;
                // Restarts the schedule that detectDefault uses to decide when to pass to_modify.
                modify_buffer = MODIFY_BUFFER;

                // NUI
                dm.setDetectingPoses(Linker.labelsToPoses(new PoseLabel[] { options.left, options.right }));
                // Order matters: the poses and initial position are set before recording starts
                // and the detect delegate is attached.
                dm.resetInitPos();
                dm.startRecord();
                dm.setDetectDelegate(detectDefault);
                // The time counters are advanced only in this wait, so question, selection and
                // feedback buffers don't count toward the trial, round or total time.
                while (!matched && withinTimeLimit(true, true))
                {
                    delta_time = Time.deltaTime;
                    number_time += delta_time;
                    round_time += delta_time;
                    total_time += delta_time;
                    yield return new WaitForSeconds(delta_time);
                }
                // Set before feedback runs so the wait below holds the loop until
                // afterFeedbackDefault clears it, whether feedback comes from processAfterMatched
                // or from the time-out branch.
                is_feedbacking = true;
                // end and output data
                dm.stopRecord(true);

                // Rechecked after the wait: if the limit ran out instead of a match, the time-out
                // feedback runs inline here and records a failed trial.
                var in_time = withinTimeLimit(true, true);
                if (in_time)
                {
                    log($"matched: {matched}, in-time: {in_time}");
                }
                else // Time is up
                {
                    yield return timeIsUpFeedback();
                }

                while (is_feedbacking) // 显示反馈图
                {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            // Scene components live for a whole round and are destroyed only after its last trial.
            if (config.scene_type != SceneType.Motionless)
            {
                subview.destoryComponents();
            }
            // Round score and success come from the base class; success picks which banner and
            // music play.
            round_scores += getRoundScore();

            // Calculate whether the block trial is success or not and dispaly feedback.
            if (isSuccess())
            {
                log($"round_scores: {round_scores}, round: {round}, number: {number}");
                View.onSwitchSprite.Invoke(EView.Success, "on");
                am.modifyVolumn(config.success_vol);
                am.play(config.success_music);
            }
            else
            {
                View.onSwitchSprite.Invoke(EView.Fail, "on");
                am.modifyVolumn(config.fail_vol);
                am.play(config.fail_music);
            }
            yield return timeBuffer(config.feedback_dislay_time);
            View.onSwitchSprite.Invoke(EView.Success, "off");
            View.onSwitchSprite.Invoke(EView.Fail, "off");
            am.fadeOut();

            // wait for next round
            yield return timeBuffer(config.round_interval_time);
            am.stop();
            // Advanced only after the feedback display and round interval have both elapsed.
            round++;
        }
        am.fadeOut();
        // Started as a new coroutine, so gamePlayingDefault finishes right after launching it.
        StartCoroutine(gameEnd(GameType.Choice));

    }

    IEnumerator processAfterMatched(int index)
    {
        log();
        var player = pm.getPlayer(index);
        var matched_pose = player.getMatchedPose();
        // The matched pose's count is raised before judging, whether or not the selection turns
        // out correct.
        player.countPose(matched_pose);
        log($"Player {index} matched pose: {matched_pose}, count: {player.getPoseCount(matched_pose)}");

        // The pose is mapped back to a label and then to a side; afterSelectionDefault only acts
        // on "left" or "right" and logs an error otherwise.
        var selection = options.whichOption(Linker.poseToLabel(matched_pose));
        log($"selection: {selection}");

        yield return afterSelection(selection);

        var is_correct = judgeSelection(selection);

        // Evaluated after judgeSelection has advanced number: with NUMBER 3, judging the third
        // trial moves number from 2 to 3, so this is true. It is passed on as "True" or "False".
        var is_last_number = (number == NUMBER);
        if (is_correct)
        {
            yield return correctFeedback(is_last_number.ToString());
        }
        else
        {
            yield return wrongFeedback(is_last_number.ToString());
        }
        log($"is_correct: {is_correct}, number: {number}");

        yield return afterFeedback(is_last_number.ToString());
        dm.debugAccuracyGap(player, matched_pose);
    }


    IEnumerator timeIsUpFeedbackDefault(string anchor = "")
    {
        // A time-out plays the correct side as if it had been chosen: the side whose answer value
        // is 1. If neither is 1, selection stays empty and afterSelection logs an error.
        var (left_answer, right_answer) = question.getAnswer(round, number);
        var selection = "";
        if (left_answer == 1)
        {
            selection = "left";
        }
        else if (right_answer == 1)
        {
            selection = "right";
        }

        yield return afterSelection(selection);

        // Recorded as a failure and number advanced here, because judgeSelection isn't called on a
        // time-out.
        each_round_results.Add(false);
        number++;

        var is_last_number = (number == NUMBER);
        yield return wrongFeedback(is_last_number.ToString());

        yield return afterFeedback(is_last_number.ToString());

    }

    IEnumerator afterSelectionDefault(string selection)
    {
        if (selection.Equals("left"))
        {
            View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
            log("Close left option UI.");
            // Movement happens only for movable configs, and only for Motionless and ZAxis scenes;
            // other scene types just hide the chosen scroll.
            if (config.is_movable)
            {
                // 移动相关操作。
                switch (config.scene_type)
                {
                    case SceneType.Motionless:
                        View.onMoving.Invoke("left"); // 主番移动。
                        break;
                    case SceneType.ZAxis:
                        View.onMoving.Invoke("left");
                        subview.forwardZTrack();
                        if (config.hide_subview) subview.hide();
                        break;

                }
            }
        }
        else if (selection.Equals("right"))
        {
            View.onSwitchSprite.Invoke(EView.RightScroll, "off");
            log("Close right option UI.");
            if (config.is_movable)
            {
                // 移动相关操作。
                switch (config.scene_type)
                {
                    case SceneType.Motionless:
                        View.onMoving.Invoke("right"); // 主番移动。
                        break;
                    case SceneType.ZAxis:
                        View.onMoving.Invoke("right"); // 主番移动。
                        subview.forwardZTrack();
                        if (config.hide_subview) subview.hide();
                        break;
                }
            }
        }
        else
        {
            error($"selection: {selection}");
        }


        // Holds on the chosen side before judging and feedback start.
        yield return timeBuffer(config.after_selection_buffer_time);
    }

    bool judgeSelectionDefault(string selection)
    {
        log($"round: {round}, number: {number}");
        // Calculate performance
        var whether_correct = question.isCorrect(round, number, selection);
        each_round_results.Add(whether_correct);


        // Advanced here so the caller's is_last_number test sees the post-trial count.
        number++;

        return whether_correct;
    }

    IEnumerator correctFeedbackDefault(string anchor = "")
    {
        View.onSwitchSprite.Invoke(EView.Correct, "on");
        am.modifyVolumn(config.correct_vol);
        am.play(config.correct_music);
        // Both feedback sprites stay on for feedback_buffer_time; the anchor string is not used by
        // either default.
        yield return timeBuffer(config.feedback_buffer_time);
        View.onSwitchSprite.Invoke(EView.Correct, "off");
    }

    IEnumerator wrongFeedbackDefault(string anchor = "")
    {
        View.onSwitchSprite.Invoke(EView.Wrong, "on");
        am.modifyVolumn(config.wrong_vol);
        am.play(config.wrong_music);
        yield return timeBuffer(config.feedback_buffer_time);
        View.onSwitchSprite.Invoke(EView.Wrong, "off");
    }

    IEnumerator afterFeedbackDefault(string anchor = "")
    {
        // turn off all img      
        View.onSwitchSprite.Invoke(EView.TopScroll, "off");
        View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
        View.onSwitchSprite.Invoke(EView.RightScroll, "off");
        am.stop();

        // On ZAxis, the track advances again here, so a movable ZAxis trial steps forward once on
        // selection and once after feedback.
        switch (config.scene_type)
        {
            case SceneType.Motionless:
                if (config.is_movable) View.onMoving.Invoke("center");
                break;
            case SceneType.ZAxis:
                subview.forwardZTrack();
                if (config.is_movable) View.onMoving.Invoke("center");
                if (config.hide_subview) subview.hide();
                break;

        }

        yield return timeBuffer(config.after_feedback_buffer_time);

        is_feedbacking = false; // trial结束，可以继续下一个trial
        log($"is_feedbacking: {is_feedbacking}");
    }

    public override void detectDefault(Player player)
    {
        // 不能直接用update函数，因为可能会在matched后执行不了第一个if语句进而修改pose和tolerance_time。
        dm.setDetectingState(player.index(), true);
        // Detecting state is set true before the base work and false after detectCore, bracketing
        // the whole detection for this player.
        base.detectDefault(player);

        // detect
        to_modify = false;
        // to_modify is true only in the frame whose span covers modify_buffer, then the mark moves
        // on by interval_buffer. Example: detect_time 0.98, deltaTime 0.033, modify_buffer 1.0
        // gives true, and the next mark is 1.0 + interval_buffer.
        if (detect_time < modify_buffer
            && modify_buffer < detect_time + Time.deltaTime)
        {
            to_modify = true;
            log($"modify_buffer: {modify_buffer}, detect_time: {detect_time:F4}");
            modify_buffer += interval_buffer;
        }

        // Rebuilt from the current options on every call, so it always matches the trial being
        // shown.
        detected_poses = Linker.labelsToPoses(new PoseLabel[] { options.left, options.right });
        log($"detected_poses: {listToString(detected_poses)}");
        dm.detectCore(player, detected_poses, 0, to_modify);
        dm.setDetectingState(player.index(), false);
    }


    #endregion

    // ---------------------------------------
    // Auxilaray functions
    // ---------------------------------------

    public override void onMatchedListener(int index)
    {
        base.onMatchedListener(index);

        // Feedback runs in its own coroutine, while gamePlayingDefault keeps waiting on
        // is_feedbacking.
        StartCoroutine(processAfterMatched(index)); // Regard prediced_index as the Index of player.

    }

    protected override bool isSuccess()
    {
        return base.isSuccess();
    }

    protected override float getRoundScore()
    {
        return base.getRoundScore();
    }


    /// <summary>
    /// Builds one slot per shuffled index; slot i takes scene_images[shuffled_idxs[i]], or an empty
    /// list when that index has no images. Example: idxs [2,0,1] with 2 image lists gives [[],
    /// list0, list1]. config.scene_images is overwritten, so its count becomes
    /// shuffled_idxs.Length.
    /// </summary>
    private void shuffleSceneImages()
    {
        var shuffled_imgs = new List<List<Sprite>>();
        for (int i = 0; i < shuffled_idxs.Length; i++)
        {
            shuffled_imgs.Add(new List<Sprite>());
            var shuffled_index = shuffled_idxs[i];
            if (shuffled_index < config.scene_images.Count)
            {
                shuffled_imgs[i] = config.scene_images[shuffled_index];
            }
        }
        config.scene_images = shuffled_imgs;
    }
    // ---------------------------------------
}
