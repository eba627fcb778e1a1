/*
 * Runs the Memory Strategy mode of the choice game, in which two numbered apple pictures are shown
 * and the chosen values should add up to a per-round target. initMemoryStrategyQuestion binds this
 * mode's coroutines to ChoiceGame's delegates. gamePlayingMemoryStrategy draws the target and
 * option values, marks the option equal to the remaining sum as the correct pose label, and waits
 * for a match or a timeout. judgeSelectionMemoryStrategy adds each chosen value to
 * game_int["answer"], and afterFeedbackMemoryStrategy clears is_feedbacking to end the trial. All
 * values pass through the shared CustomizationData.game_int and game_label dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static ChoiceQuestion;
using static CustomizationData;
using static Customization;
using static Utils;
using static UnityEngine.Application;

public partial class ChoiceGame : GameManager
{

    #region  Memory Strategy
    // ====================================== //
    // Memory Strategy customize functions

    // ------------------------------------- //
    public void initMemoryStrategyQuestion()
    {
        // Same wiring as the Back to Stone mode, using this mode's coroutines; on a timeout,
        // gamePlayingMemoryStrategy calls timeIsUpFeedbackMemoryStrategy directly, not through the
        // delegate.
        gamePlaying = gamePlayingMemoryStrategy;
        afterSelection = afterSelectionMemoryStrategy;
        judgeSelection = judgeSelectionMemoryStrategy;
        correctFeedback = correctFeedbackMemoryStrategy;
        wrongFeedback = wrongFeedbackMemoryStrategy;
        timeIsUpFeedback = timeIsUpFeedbackMemoryStrategy;
        afterFeedback = afterFeedbackMemoryStrategy;
        CustomizationView.onActiveCustomizationView.Invoke(Customization.MemoryStrategy.ToString());
        CustomizationView.onLocateGameObject.Invoke(EView.TopScrollSub1, new Vector3(360, 0, 0));
    }

    public IEnumerator gamePlayingMemoryStrategy(string anchor = "")
    {

        log();

        // guarantee that the GameObject of Camera has be awake.
        yield return new WaitForSeconds(Time.deltaTime);
        // 提早初始化背景，确保摄像头的图像不会在游戏开始前展示给被试。
        View.onChangeSprite.Invoke(EView.Background, config.background_image);
        // ROUND caps the round loop, which also stops early once withinTimeLimit() fails.
        ROUND = question.getTotalRound();
        log($"ROUND: {ROUND}, NUMBER: {listToString(question.getTotalNumber())}");
        total_time = 0;
        round = 0;
        round_scores = 0;

        while (round < ROUND && withinTimeLimit())
        {

            NUMBER = question.getNumber(round);
            each_round_results = new List<bool>();
            round_time = 0;
            number = 0;



            // The int overload of Random.Range excludes its upper bound, so target falls in
            // min..max-1; for example, min 5 and max 10 give 5 to 9. answer then restarts at 0 as
            // the sum of the values chosen this round.
            CustomizationData.game_int["target"] = UnityEngine.Random.Range(CustomizationData.game_int["min"], CustomizationData.game_int["max"]);
            log($"min: {CustomizationData.game_int["min"]}, max: {CustomizationData.game_int["max"]}, " +
            $"target: {CustomizationData.game_int["target"]}");
            CustomizationData.game_int["answer"] = 0;


            // Unlike Back to Stone, every pass here runs the full setup, because
            // judgeSelectionMemoryStrategy advances number on every answer.
            while (number < NUMBER && withinTimeLimit(true))
            {
                log($"round: {round}, number: {number}");
                number_time = 0; // 每个trial限时standingTime

                var ques = question.getChoice(round, number);

                // Get game_int
                if (number == 0)
                {
                    // On the first trial both values are drawn from 1..target-1, and the retry
                    // loop keeps them distinct, which needs a target of at least 3; with a target
                    // of 2, every draw gives 1.
                    CustomizationData.game_int["left"] = UnityEngine.Random.Range(1, CustomizationData.game_int["target"]);
                    CustomizationData.game_int["right"] = UnityEngine.Random.Range(1, CustomizationData.game_int["target"]);
                    while (CustomizationData.game_int["left"] == CustomizationData.game_int["right"])
                    {
                        CustomizationData.game_int["right"] = UnityEngine.Random.Range(1, CustomizationData.game_int["target"]);
                    }
                }
                else
                {
                    // Later trials replace each value with the target minus the other one, so a
                    // picked value's complement appears on the opposite side. With target 10, left
                    // 3 and right 6, picking 3 gives the next pair left 4 and right 7, and 7
                    // completes the sum. Applying this twice restores the first pair.
                    var temp = CustomizationData.game_int["left"];
                    CustomizationData.game_int["left"] = CustomizationData.game_int["target"] - CustomizationData.game_int["right"];
                    CustomizationData.game_int["right"] = CustomizationData.game_int["target"] - temp;

                }

                // question
                View.onSwitchSprite.Invoke(EView.TopScroll, "on");
                // The target's apple picture goes into TopScrollSub1 beside the question; the
                // target and both option pictures are loaded from Resources by value under Apple/.
                CustomizationView.onSwitchSprite.Invoke(EView.TopScrollSub1, "on");
                View.onChangeSprite.Invoke(EView.TopScroll, ques.Item1.question);
                CustomizationView.onChangeSprite.Invoke(EView.TopScrollSub1, (Resources.Load<Sprite>($"Apple/{CustomizationData.game_int["target"]}")));
                yield return timeBuffer(config.question_buffer_time);
                // choice
                View.onSwitchSprite.Invoke(EView.LeftScroll, "on");
                View.onSwitchSprite.Invoke(EView.RightScroll, "on");
                // Only for Apple
                View.onChangeSprite.Invoke(EView.LeftScroll, (Resources.Load<Sprite>($"Apple/{CustomizationData.game_int["left"]}")));
                View.onChangeSprite.Invoke(EView.RightScroll, (Resources.Load<Sprite>($"Apple/{CustomizationData.game_int["right"]}")));



                // Update NUI information
                options = ques.Item2;

                // Update
                log($"number: {number}, left_label: {options.left}, right_label: {options.right}");
                // Log for back to stone
                log($"target: {CustomizationData.game_int["target"]}, left: {CustomizationData.game_int["left"]}, right: {CustomizationData.game_int["right"]}");

                foreach (var player in pm.getPlayers())
                {
                    player.writeGameStage(GameStage.Game2);
                    player.setTargetLabel(new PoseLabel[] { options.left, options.right });
                }


                matched = false;
                // Unlike Back to Stone, is_feedbacking is raised before the wait loop;
                // afterFeedbackMemoryStrategy clears it, and the loop at the end of the trial
                // holds until then.
                is_feedbacking = true;

                // back to strone
                // First time will obly mislead!
                detect_time = 0;
                // Both are reset for every trial, so the to_modify threshold in
                // detectMemoryStrategy starts again each time.
                modify_buffer = MODIFY_BUFFER;

                // remaining_value is what the chosen values still lack to reach the target. The
                // option equal to it becomes the correct label and the other becomes the wrong
                // one; if neither matches, both are None. On the first trial answer is 0 and both
                // values are below target, so the None branch always runs. In the example above,
                // the second trial has remaining 7, so options.right is correct.
                var remaining_value = CustomizationData.game_int["target"] - CustomizationData.game_int["answer"];
                if (CustomizationData.game_int["left"] == remaining_value)
                {
                    CustomizationData.game_label["correct"] = options.left;
                    CustomizationData.game_label["wrong"] = options.right;
                }
                else if (CustomizationData.game_int["right"] == remaining_value)
                {
                    CustomizationData.game_label["correct"] = options.right;
                    CustomizationData.game_label["wrong"] = options.left;
                }
                else
                {
                    CustomizationData.game_label["correct"] = PoseLabel.None;
                    CustomizationData.game_label["wrong"] = PoseLabel.None;
                }


                // NUI deafult data
                dm.setDetectingPoses(Linker.labelsToPoses(new PoseLabel[] { options.left, options.right }));
                dm.startRecord();
                dm.resetInitPos();
                dm.setDetectDelegate(detectMemoryStrategy); // This function decided what happens when a key points of a body is recorded.
                // The clocks advance by the frame time until matched is set or
                // withinTimeLimit(true, true) fails.
                while (!matched && withinTimeLimit(true, true))
                {
                    delta_time = Time.deltaTime;
                    number_time += delta_time;
                    round_time += delta_time;
                    total_time += delta_time;
                    yield return new WaitForSeconds(delta_time);
                }
                // end and output data
                dm.stopRecord(true);

                // The limit check tells a match from a timeout; only a timeout runs feedback here.
                var in_time = withinTimeLimit(true, true);
                if (in_time)
                {
                    log($"matched: {matched}, in-time: {in_time}");
                }
                else // Time is up
                {
                    yield return timeIsUpFeedbackMemoryStrategy();
                }

                while (is_feedbacking) // 显示反馈图
                {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }

            // Scores and the success or fail feedback follow the Back to Stone pattern, but no
            // scene components are removed and channel 1 is not faded after the round feedback;
            // am.stop() after the interval ends the sound.
            round_scores += getRoundScore();

            // Calculate whether the block trial is success or not and dispaly feedback.
            if (isSuccess())
            {
                log($"success: {round_scores}, number: {number}");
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


            // wait for next round
            yield return timeBuffer(config.round_interval_time);
            am.stop();
            round++;
        }
        // Channel 1 fades after the last round or a total timeout, and gameEnd runs as its own
        // coroutine.
        am.fadeOut();
        StartCoroutine(gameEnd(GameType.Choice));
    }


    /// <summary>
    /// Waits one frame, then settles the timed-out trial through the same selection and feedback
    /// hooks a real choice would use.
    /// </summary>
    IEnumerator timeIsUpFeedbackMemoryStrategy(string anchor = "")
    {
        yield return new WaitForSeconds(Time.deltaTime);
        // On the first trial a side is picked at random, each with chance 0.5, and goes through
        // the normal selection, judging and feedback steps. judgeSelectionMemoryStrategy returns
        // true at number 0, so the correct branch runs and the random value is added to answer.
        if (number == 0)
        {
            var random = new System.Random();
            var selection = random.NextDouble() < 0.5 ? "left" : "right";
            yield return afterSelection(selection);

            // Calculate performance
            var is_correct = judgeSelection(selection);

            // judgeSelection has already advanced number, so is_last_number is true when this was
            // the round's final trial; with NUMBER 1, the feedback receives "True".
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
        }
        else
        {
            // On later trials the side that holds the remaining value is closed, or the right side
            // when neither holds it. The trial is recorded as a failure and number is advanced
            // without calling judgeSelection, so answer does not change.
            var selected_value = CustomizationData.game_int["target"] - CustomizationData.game_int["answer"];

            var selection = (CustomizationData.game_int["left"] == selected_value) ? "left" : "right";
            yield return afterSelection(selection);

            each_round_results.Add(false);
            number++;

            var is_last_number = (number == NUMBER);
            yield return wrongFeedback(is_last_number.ToString());

            yield return afterFeedback(is_last_number.ToString());
        }

    }




    /// <summary>
    /// Only the chosen side's scroll is hidden, and any selection other than left hides the right
    /// one; this mode has no Z track step and no view movement.
    /// </summary>
    IEnumerator afterSelectionMemoryStrategy(string selection)
    {
        if (selection == "left")
        {
            View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
            log("Close left option UI.");
        }
        else
        {
            View.onSwitchSprite.Invoke(EView.RightScroll, "off");
            log("Close right option UI.");
        }

        yield return timeBuffer(config.after_selection_buffer_time);
    }

    bool judgeSelectionMemoryStrategy(string selection)
    {
        log($"answer: {CustomizationData.game_int["answer"]}, selection: {selection}");

        // Calculate 
        CustomizationData.game_int["answer"] += CustomizationData.game_int[selection];
        log($"answer: {CustomizationData.game_int["answer"]}, selected value: {CustomizationData.game_int[selection]}");
        bool whether_correct;
        if (number == 0) whether_correct = true;
        else
        {
            whether_correct = CustomizationData.game_int["answer"] == CustomizationData.game_int["target"];
            log($"answer: {CustomizationData.game_int["answer"]} == target: {CustomizationData.game_int["target"]}? {whether_correct}");
        }

        each_round_results.Add(whether_correct);

        // number advances on every answer, right or wrong, so each trial gets one attempt.
        number++;

        log($"number: {number}");
        return whether_correct;
    }

    /// <summary>
    /// Both feedback coroutines only wait feedback_buffer_time and ignore the anchor, so this mode
    /// shows no correct or wrong sprite.
    /// </summary>
    IEnumerator correctFeedbackMemoryStrategy(string anchor = "")
    {
        yield return timeBuffer(config.feedback_buffer_time);

    }

    IEnumerator wrongFeedbackMemoryStrategy(string anchor = "")
    {
        yield return timeBuffer(config.feedback_buffer_time);
    }

    /// <summary>
    /// Hides the question, the target picture and both options, stops channel 1, and after the
    /// buffer clears is_feedbacking, which lets gamePlayingMemoryStrategy move to the next trial.
    /// </summary>
    IEnumerator afterFeedbackMemoryStrategy(string anchor = "")
    {
        // turn off all img      
        View.onSwitchSprite.Invoke(EView.TopScroll, "off");
        CustomizationView.onSwitchSprite.Invoke(EView.TopScrollSub1, "off");
        View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
        View.onSwitchSprite.Invoke(EView.RightScroll, "off");
        am.stop();
        yield return timeBuffer(config.after_feedback_buffer_time);

        is_feedbacking = false; // trial结束，可以继续下一个trial
        log($"is_feedbacking: {is_feedbacking}");
    }



    /// <summary>
    /// Works like detectBacktoStone: the player is marked as detecting during the call, to_modify
    /// turns true at most once per interval_buffer of detect_time, and the correct label is checked
    /// before the wrong one.
    /// </summary>
    public void detectMemoryStrategy(Player player)
    {
        dm.setDetectingState(player.index(), true);
        base.detectDefault(player);


        // detect
        to_modify = false;
        if (modify_buffer < detect_time)
        {
            to_modify = true;
            log($"modify_buffer: {modify_buffer}, detect_time: {detect_time:F4}");
            modify_buffer += interval_buffer;
        }

        // On the first trial both labels are None, as set in gamePlayingMemoryStrategy, so both
        // detectCore calls receive the poses mapped from None.
        detected_poses = Linker.labelsToPoses(new PoseLabel[] { CustomizationData.game_label["correct"] });
        log($"Item1: {CustomizationData.game_label["correct"]}, poses: {listToString(detected_poses)}");
        dm.detectCore(player, detected_poses, ConfigData.substantially_irt, to_modify);

        detected_poses = Linker.labelsToPoses(new PoseLabel[] { CustomizationData.game_label["wrong"] });
        log($"Item2: {CustomizationData.game_label["wrong"]}, poses: {listToString(detected_poses)}");
        dm.detectCore(player, detected_poses, 0, to_modify);
        dm.setDetectingState(player.index(), false);
    }

    // ------------------------------------- //
    // ====================================== //
    #endregion
}
