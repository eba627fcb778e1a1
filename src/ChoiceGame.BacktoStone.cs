/*
 * Runs the Back to Stone mode of the choice game by binding its own coroutines to ChoiceGame's
 * gameplay delegates. gamePlayingBacktoStone walks through rounds and trials: it adds the round's
 * scene images, shows a question and two option scrolls, sets which pose label counts as correct,
 * hands per-player detection to detectBacktoStone, and waits each frame until matched is set or
 * time runs out. Each trial then waits on is_feedbacking, which afterFeedbackBacktoStone clears. A
 * wrong answer leaves number unchanged, and game_int["last_number"] lets that trial be retried
 * without showing its question again.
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
    // ====================================== //
    // Back to Stone customize functions
    // ------------------------------------- //
    public void initBacktoStoneQuestion()
    {
        // Points each of the seven ChoiceGame delegates at its Back to Stone version, so calls
        // made through them, such as timeIsUpFeedback() and afterFeedback(...) below, reach this
        // mode's code.
        gamePlaying = gamePlayingBacktoStone;
        afterSelection = afterSelectionBacktoStone;
        judgeSelection = judgeSelectionBacktoStone;
        correctFeedback = correctFeedbackBacktoStone;
        wrongFeedback = wrongFeedbackBacktoStone;
        afterFeedback = afterFeedbackBacktoStone;
        timeIsUpFeedback = timeIsUpFeedbackBacktoStone;
        CustomizationView.onActiveCustomizationView.Invoke(Customization.BacktoStone.ToString());
        CustomizationView.onLocateGameObject.Invoke(EView.TopScrollSub1, new Vector3(360, 0, 0));
    }

    public IEnumerator gamePlayingBacktoStone(string anchor = "")
    {

        log();
        // 提早初始化背景，确保摄像头的图像不会在游戏开始前展示给被试。
        View.onChangeSprite.Invoke(EView.Background, config.background_image);
        // ROUND comes from the question data and caps the round loop, which also ends early once
        // withinTimeLimit() fails; the totals are reset before the first round.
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

            // block game to show images on screen
            is_blocking = true;
            // is_blocking is raised before the round's scene images are added, and the loop below
            // polls it every frame, so no trial starts until is_blocking turns false.
            subview.addAndLocateZComponents(config.scene_images[round], config.n_forward);
            while (is_blocking) yield return new WaitForSeconds(Time.deltaTime);

            // -1 never equals a trial index, so the first trial of every round always runs the
            // setup block below.
            CustomizationData.game_int["last_number"] = -1;
            while (number < NUMBER && withinTimeLimit(true))
            {


                // Setup runs only when number has moved since the last setup.
                // judgeSelectionBacktoStone advances number only on a correct answer, so after a
                // wrong answer or a timeout the loop repeats the same trial without re-showing the
                // question or resetting number_time, detect_time and modify_buffer.
                if (CustomizationData.game_int["last_number"] != number)
                {
                    log($"round: {round}, number: {number}");
                    number_time = 0; // 每个trial限时standingTime
                    detect_time = 0;
                    // detectBacktoStone compares modify_buffer with detect_time, so both restart
                    // together for each new trial.
                    modify_buffer = MODIFY_BUFFER;

                    // question
                    var ques = question.getChoice(round, number);
                    View.onSwitchSprite.Invoke(EView.TopScroll, "on");
                    View.onChangeSprite.Invoke(EView.TopScroll, ques.Item1.question);
                    yield return timeBuffer(config.question_buffer_time);
                    // choice
                    View.onSwitchSprite.Invoke(EView.LeftScroll, "on");
                    View.onSwitchSprite.Invoke(EView.RightScroll, "on");
                    View.onChangeSprite.Invoke(EView.LeftScroll, ques.Item1.left);
                    View.onChangeSprite.Invoke(EView.RightScroll, ques.Item1.right);
                    View.onLocateSprite.Invoke(EView.LeftScroll, SubView.left_scroll_zaxis);
                    View.onLocateSprite.Invoke(EView.RightScroll, SubView.right_scroll_zaxis);
                    View.onSizeSprite.Invoke(EView.LeftScroll, View.scroll_zaxis_szie);
                    View.onSizeSprite.Invoke(EView.RightScroll, View.scroll_zaxis_szie);


                    // Update NUI information
                    options = ques.Item2;



                    // NUI
                    dm.setDetectingPoses(Linker.labelsToPoses(new PoseLabel[] { options.left, options.right }));

                    // back to stone
                    var back_to_stone_label = question.getDistinguishedPoseLabel(round, number);
                    // detectBacktoStone reads these two labels on every call, so they are set
                    // here, before setDetectDelegate hands detection to it.
                    CustomizationData.game_label["correct"] = back_to_stone_label.Item1;
                    CustomizationData.game_label["wrong"] = back_to_stone_label.Item2;

                    // Update
                    log($"number: {number}, left_label: {options.left}, right_label: {options.right}");




                    foreach (var player in pm.getPlayers())
                    {
                        player.writeGameStage(GameStage.Game2);
                        player.setTargetLabel(new PoseLabel[] { options.left, options.right });
                    }

                    // Storing the number here is what makes the setup block skip when this trial
                    // is retried.
                    CustomizationData.game_int["last_number"] = number;
                    yield return new WaitForSeconds(Time.deltaTime);
                }



                // matched is cleared before detection starts; the wait loop below ends when it
                // becomes true or withinTimeLimit(true, true) fails.
                matched = false;


                // 开始计时,更新NUI
                dm.resetInitPos();
                dm.startRecord();
                dm.setDetectDelegate(detectBacktoStone); // This function decided what happens when a key points of a body is recorded.
                while (!matched && withinTimeLimit(true, true))
                {
                    // Each frame adds the same Time.deltaTime to the trial, round and total
                    // clocks, so a 0.02 s frame adds 0.02 to each of them.
                    delta_time = Time.deltaTime;
                    number_time += delta_time;
                    round_time += delta_time;
                    total_time += delta_time;
                    yield return new WaitForSeconds(delta_time);
                }
                // is_feedbacking is raised only after the wait ends; afterFeedbackBacktoStone
                // clears it, and the loop further down holds the trial until then.
                is_feedbacking = true;
                // end and output data
                dm.stopRecord(true);

                // The limit is checked again to tell a match from a timeout, and only a timeout
                // starts feedback here. timeIsUpFeedback() is called with no anchor, so
                // timeIsUpFeedbackBacktoStone takes its one-frame branch and then clears
                // is_feedbacking through afterFeedback.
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
            // Scene components added at the start of the round are removed before the round's
            // score is added to round_scores.
            subview.destoryComponents();
            round_scores += getRoundScore();

            // Calculate whether the block trial is success or not and dispaly feedback.
            if (isSuccess())
            {
                log($"round_scores: {round_scores}, round: {round}, number: {number}");
                View.onSwitchSprite.Invoke(EView.Success, "on");
                // The volume is set before each play because fadeOut leaves channel 1 at volume 0
                // until the next modifyVolumn.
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
            // fadeOut lowers channel 1 by 0.1 each frame and stops it at zero, so from a volume of
            // 1.0 it falls silent after about ten frames; am.stop() after the interval stops it in
            // any case.
            am.fadeOut();

            // wait for next round
            yield return timeBuffer(config.round_interval_time);
            am.stop();
            round++;
        }
        // After the last round or a total timeout, channel 1 fades and gameEnd runs as a coroutine
        // of its own, so this coroutine ends without waiting for it.
        am.fadeOut();
        StartCoroutine(gameEnd(GameType.Choice));
    }


    /// <summary>
    /// Records the timed-out trial as a failure. number is not advanced, so the trial loop, if
    /// still within its limit, returns to the same trial.
    /// </summary>
    IEnumerator timeIsUpFeedbackBacktoStone(string anchor = "")
    {
        each_round_results.Add(false);


        var is_last_number = (number == NUMBER);
        // The anchor is compared with "False", the text bool.ToString() gives for false; any other
        // anchor, the default included, only waits one frame.
        if (anchor.Equals("False"))
        {
            View.onSwitchSprite.Invoke(EView.Wrong, "on");
            am.modifyVolumn(config.wrong_vol);
            am.play(config.wrong_music);

            yield return timeBuffer(config.feedback_buffer_time); //反馈效果持续时间

            View.onSwitchSprite.Invoke(EView.Wrong, "off");
        }
        else
        {
            yield return timeBuffer(Time.deltaTime);
        }


        // afterFeedback ends the trial and clears is_feedbacking, which releases the wait loop in
        // gamePlayingBacktoStone.
        yield return afterFeedback(is_last_number.ToString());
    }


    IEnumerator afterSelectionBacktoStone(string selection)
    {
        // Both option scrolls are hidden and the Z track is moved forward;
        // correctFeedbackBacktoStone moves it forward again, while wrongFeedbackBacktoStone calls
        // backwardZTrack.
        View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
        View.onSwitchSprite.Invoke(EView.RightScroll, "off");


        subview.forwardZTrack();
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

        // With is_movable set, the view moves toward the chosen side, and the correct or wrong
        // feedback later sends it back to the center; a selection other than left or right moves
        // nothing.
        if (config.is_movable)
        {
            if (selection.Equals("left"))
            {
                View.onMoving.Invoke("left"); // 主番移动。
            }
            else if (selection.Equals("right"))
            {
                View.onMoving.Invoke("right"); // 主番移动。
            }
        }

        yield return timeBuffer(config.after_selection_buffer_time);
    }

    bool judgeSelectionBacktoStone(string selection)
    {


        // Calculate performance
        var whether_correct = question.isCorrect(round, number, selection);
        // Every judged answer is added to each_round_results, but only a correct one advances
        // number. With NUMBER 3, the answers right, wrong, right, right leave number at 3 with
        // four results recorded.
        each_round_results.Add(whether_correct);
        if (whether_correct) number++;

        log($"number: {number}");

        return whether_correct;
    }

    IEnumerator correctFeedbackBacktoStone(string anchor = "")
    {
        // Sprite, Z step, recentering and sound run only for the anchor "False"; any other anchor
        // waits a single frame.
        if (anchor.Equals("False"))
        {
            View.onSwitchSprite.Invoke(EView.Correct, "on");
            subview.forwardZTrack();
            View.onMoving.Invoke("center"); // Return home.
            am.modifyVolumn(config.correct_vol);
            am.play(config.correct_music);
            yield return timeBuffer(config.feedback_buffer_time);
            View.onSwitchSprite.Invoke(EView.Correct, "off");
        }
        else
        {
            yield return timeBuffer(Time.deltaTime);
        }
    }

    IEnumerator wrongFeedbackBacktoStone(string anchor = "")
    {
        if (anchor.Equals("False"))
        {
            View.onSwitchSprite.Invoke(EView.Wrong, "on");
            subview.backwardZTrack();
            View.onMoving.Invoke("center"); // Return home.
            am.modifyVolumn(config.wrong_vol);
            am.play(config.wrong_music);
            yield return timeBuffer(config.feedback_buffer_time);
            View.onSwitchSprite.Invoke(EView.Wrong, "off");
        }
        else
        {
            yield return timeBuffer(Time.deltaTime);

        }
    }

    IEnumerator afterFeedbackBacktoStone(string anchor = "")
    {
        // turn off all img      
        View.onSwitchSprite.Invoke(EView.TopScroll, "off");
        CustomizationView.onSwitchSprite.Invoke(EView.TopScrollSub1, "off");
        View.onSwitchSprite.Invoke(EView.LeftScroll, "off");
        View.onSwitchSprite.Invoke(EView.RightScroll, "off");
        // Channel 1 is stopped before the buffer, so a feedback sound ends before the next trial
        // begins.
        am.stop();
        yield return timeBuffer(config.after_feedback_buffer_time);

        // This must come after the buffer, because the trial loop moves on as soon as
        // is_feedbacking turns false.
        is_feedbacking = false; // trial结束，可以继续下一个trial
        log($"is_feedbacking: {is_feedbacking}");
    }



    /// <summary>
    /// Marks the player as detecting for the length of the call and clears the flag at its end,
    /// after both labels have been checked.
    /// </summary>
    public void detectBacktoStone(Player player)
    {
        // 不能直接用update函数，因为可能会在matched后执行不了第一个if语句进而修改pose和tolerance_time。
        dm.setDetectingState(player.index(), true);
        base.detectDefault(player);


        // detect
        to_modify = false;
        // to_modify turns true at most once per interval_buffer of detect_time: with modify_buffer
        // 2 and interval_buffer 1, detect_time 2.1 gives true and moves the threshold to 3, then
        // 2.5 gives false and 3.2 gives true.
        if (modify_buffer < detect_time)
        {
            to_modify = true;
            log($"modify_buffer: {modify_buffer}, detect_time: {detect_time:F4}");
            modify_buffer += interval_buffer;
        }

        // The correct label is checked first with ConfigData.substantially_irt, then the wrong
        // label with 0 in the same argument; both checks share the same to_modify.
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
}
