/*
 * Runs the single-player pose game as a coroutine loop over rounds and questions. For each
 * question, the pose detector is armed, and the loop waits until onMatchedListener sets matched or
 * the time limit expires. The matched path (processAfterMatched) and the time-up path
 * (timeIsUpFeedbackDefault) both go through the delegates wired in initQuestion, record a result
 * and advance number. The last step, afterFeedbackDefault, clears is_feedbacking, which releases
 * the loop to the next question. In scrolling scenes, question sprites are mixed into the scene
 * sprites by mergeSceneAndQuestion before the subview lays them out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleGame : GameManager
{
    public override void OnEnable() {
        base.OnEnable();
    }

    public override void Update() {
        base.Update();
    }

    public override void OnGUI() {
        base.OnGUI();
    }

    public override void OnDisable() {
        base.OnDisable();
    }

    /// <summary>
    /// Builds the question set from config, logs every round/number pair with its expected pose,
    /// then binds each behavior delegate to this class's default coroutine. The game loop and the
    /// matched handler only call through these delegates, so rebinding one changes that stage of
    /// every question.
    /// </summary>
    public override void initQuestion()
    {
        Utils.log("");
        question = new SingleQuestion(config.sprite_keys, config.values, config.single_scale, config.shuffle);
        for (int round = 0; round < question.getTotalRound(); round++) {
            for (int number = 0; number < question.getNumber(round); number++) {
                Utils.log(string.Format("Init- round: {0}, number: {1}, pose: {2}",
                round, number, question.getQuestion(round, number).Item2));
            }
        }

        // Set the behaviors
        gamePlaying = new GameProcess(gamePlayingDefault);
        afterSelection = new GameProcess(afterSelectionDefault);
        judgeSelection = new BoolDelegateString(judgeSelectionDefault);
        correctFeedback = new GameProcess(correctFeedbackDefault);
        wrongFeedback = new GameProcess(wrongFeedbackDefault);
        timeIsUpFeedback = new GameProcess(timeIsUpFeedbackDefault);
        afterFeedback = new GameProcess(afterFeedbackDefault);
    }

    public IEnumerator gamePlayingDefault(string anchor = "")
    {
        Utils.log("");
        // Waits one frame before touching the view or reading question data.
        yield return new WaitForSeconds(Time.deltaTime);
        // Initialize the background image
        View.onChangeSprite.Invoke(EView.Background, config.background_image);

        ROUND = question.getTotalRound();
        Utils.log(string.Format("ROUND: {0}, NUMBER: {1}", ROUND, Utils.listToString(question.getTotalNumber())));

        total_time = 0;
        round = 0;
        round_scores = 0;
        // The round counters are fields rather than locals because judgeSelectionDefault,
        // timeIsUpFeedbackDefault and the logging in processAfterMatched read and advance them
        // while this coroutine is suspended.
        for (; round < ROUND && withinTimeLimit(false, false); round++)
        {
            each_round_results = new List<bool>();
            round_time = 0;
            number = 0;

            // Img
            if (config.scene_type != SceneType.Motionless) {
                // is_blocking is raised before the subview lays out its components, and the wait
                // loop below polls each frame until it is false again.
                is_blocking = true;
                List<Sprite> scenes = new List<Sprite>();
                // A round with no scene list gets an empty one, so mergeSceneAndQuestion places
                // all of that round's questions in appended groups of three.
                if (config.scene_images.Count >= round + 1) {
                    scenes = config.scene_images[round];
                }
                List<Sprite> questions = question.getRoundSprites(round);
                List<Sprite> showed_images = mergeSceneAndQuestion(scenes, questions);

                switch(config.scene_type) {
                    case SceneType.XAxis:
                        subview.addAndLocateXComponents(showed_images, config.n_forward);
                        break;
                    case SceneType.YAxis:
                        subview.addAndLocateYComponents(showed_images, config.n_forward);
                        break;
                    default:
                        subview.addAndLocateZComponents(showed_images, config.n_forward);
                        break;
                }

                // In scrolling scenes the question count is taken from the sprites actually placed
                // for the round, not from question.getNumber.
                NUMBER = questions.Count;

                while(is_blocking == true) {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else {
                NUMBER = question.getNumber(round);
            }

            for (; number < NUMBER && withinTimeLimit(true, false);)
            {
                Utils.log(string.Format("round: {0}, number: {1}", round, number));
                number_time = 0;

                var ques = question.getQuestion(round, number);
                switch (config.scene_type) {
                    case SceneType.Motionless:
                        // Only the still mode shows the question picture in the top scroll;
                        // scrolling modes already carry it among the subview components.
                        View.onSwitchSprite.Invoke(EView.TopScroll, "on");
                        View.onChangeSprite.Invoke(EView.TopScroll, ques.Item1);
                        break;
                    default:
                        break;
                }

                options = new Options()
                {
                    left = ques.Item2,
                    right = PoseLabel.None
                };

                Utils.log(string.Format("number: {0}, pose: {1}", number, options.left));

                foreach (Player player in pm.getPlayers())
                {
                    player.writeGameStage(GameStage.Map);
                    player.setTargetLabel(new PoseLabel[] { options.left });
                }
                // matched is cleared before detection is armed; the wait loop below exits when it
                // becomes true or the time limit is hit.
                matched = false;

                is_feedbacking = false;

                detect_time = 0;
                modify_buffer = MODIFY_BUFFER;
                // Reset the detector for the target pose, reset its initial position, and only
                // then start recording and install detectDefault, so the first detection works on
                // the new target.
                dm.resetState(options.left);
                dm.setDetectingPoses(Linker.labelToPoses(options.left));
                dm.resetInitPos();
                dm.startRecord();
                dm.setDetectDelegate(new DetectDelegate(detectDefault));
                while(!matched && withinTimeLimit(true, true)) {
                    delta_time = Time.deltaTime;
                    number_time += delta_time;
                    round_time += delta_time;
                    total_time += delta_time;

                    yield return new WaitForSeconds(delta_time);

                }
                // is_feedbacking is set before any feedback starts; afterFeedbackDefault clears it
                // at the end, and the loop below waits for that.
                is_feedbacking = true;
                dm.stopRecord(true);

                bool in_time = withinTimeLimit(true, true);
                if (in_time) {
                    Utils.log(string.Format("matched: {0}, in-time: {1}", matched, in_time));
                }
                else {
                    // On time-out, the time-up feedback runs inline in this coroutine. On a match,
                    // the feedback runs in the separate coroutine started by onMatchedListener,
                    // and this loop just waits on is_feedbacking.
                    yield return timeIsUpFeedback("");
                }

                // Feedback 
                while(is_feedbacking == true) {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }

            if (config.scene_type != SceneType.Motionless) {
                subview.destoryComponents();
            }

            // Round results are collected in each_round_results by the judge and time-up paths,
            // then folded into round_scores here.
            round_scores += getRoundScore();

            if (isSuccess())
            {
                Utils.log(string.Format("success: {0}, round: {1}, number: {2}", round_scores, round, number));
                View.onSwitchSprite.Invoke(EView.Success, "on");
                am.modifyVolumn(config.success_vol, 1);
                am.play(config.success_music, 1);
            }
            else 
            {
                View.onSwitchSprite.Invoke(EView.Fail, "on");
                am.modifyVolumn(config.fail_vol, 1);
                am.play(config.fail_music, 1);
            }
            // The success or fail image stays up for feedback_dislay_time. Then channel 0 fades,
            // the gap between rounds runs, and channel 1 (the result music) is stopped.
            yield return Utils.timeBuffer(config.feedback_dislay_time);

            View.onSwitchSprite.Invoke(EView.Success, "off");
            View.onSwitchSprite.Invoke(EView.Fail, "off");
            am.fadeOut(0, 0.1f);
            yield return Utils.timeBuffer(config.round_interval_time);
            am.stop(1);
        }

        am.fadeOut(0, 0.1f);
        // After the last round, or once the total time check fails, the end sequence is started as
        // its own coroutine.
        StartCoroutine(gameEnd(GameType.Single));

        yield break;
    }

    /// <summary>
    /// Handles one matched pose for the player at index. It counts the pose, turns it into a label
    /// string, runs afterSelection, judges the label, plays correct or wrong feedback, then runs
    /// afterFeedback, which releases the game loop.
    /// </summary>
    IEnumerator processAfterMatched(int index) {
        Utils.log("");
        Player player = pm.getPlayer(index);
        Pose matched_pose = player.getMatchedPose();
        player.countPose(matched_pose);
        Utils.log(string.Format("Player {0} matched pose: {1}, count: {2}", 
            index, matched_pose, player.getPoseCount(matched_pose)));
        Utils.log(string.Format("round: {0}, number: {1}", round, number));
        
        // Selection as an example
        string selection = Linker.poseToLabel(matched_pose).ToString();
        Utils.log("selection: " + selection);

        yield return afterSelection(selection);

        Utils.log(string.Format("round: {0}, number: {1}", round, number));
        bool is_correct = judgeSelection(selection);

        // judgeSelection has already advanced number, so this is true when the question just
        // answered was the last of the round.
        bool is_last_time = number==NUMBER; 
        // Feedback content
        if (is_correct) 
        {
            yield return correctFeedback(is_last_time.ToString());
        }
        else
        {
            yield return wrongFeedback(is_last_time.ToString());
        }

        Utils.log(string.Format("is_correct: {0}, number: {1}", is_correct, number));
        yield return afterFeedback(is_last_time.ToString());

        // Accuracy Modify
        dm.debugAccuracyGap(player, matched_pose);
    }

    /// <summary>
    /// Stands in for judgeSelection when time runs out. It records a failed result and advances
    /// number the same way, then reuses the wrong feedback and afterFeedback, so is_feedbacking is
    /// cleared as on a normal answer.
    /// </summary>
    IEnumerator timeIsUpFeedbackDefault(string anchor = "") {
        Utils.log("Time Is Up!");
        yield return afterSelection("");
        each_round_results.Add(false);
        number++;
        bool is_last_number = number == NUMBER;
        yield return wrongFeedback(is_last_number.ToString());
        yield return afterFeedback(is_last_number.ToString());
    }

    /// <summary>
    /// The switch has only a default branch, so every scene type gets the same
    /// after_selection_buffer_time delay.
    /// </summary>
    IEnumerator afterSelectionDefault(string selection)
    {
        switch(config.scene_type) {
            default:
                break;
        }
        yield return timeBuffer(config.after_selection_buffer_time);
    }

    bool judgeSelectionDefault(string selection)
    {
        Utils.log(string.Format("round: {0}, number: {1}", round, number));
        // Checks the label against the current round/number, then records the result and advances
        // number, so callers must read number before calling this if they need the question index.
        bool is_correct = question.isCorrect(round, number, selection);
        each_round_results.Add(is_correct);
        number++;
        return is_correct;
    }

    IEnumerator correctFeedbackDefault(string anchor = "")
    {
        // Buffer time
        View.onSwitchSprite.Invoke(EView.Correct, "on");

        am.modifyVolumn(config.correct_vol, 1);
        am.play(config.correct_music, 1);
        yield return timeBuffer(config.feedback_buffer_time);

        View.onSwitchSprite.Invoke(EView.Correct, "off");
    }

    IEnumerator wrongFeedbackDefault(string anchor = "")
    {
        // Buffer time             
        View.onSwitchSprite.Invoke(EView.Wrong, "on");

        am.modifyVolumn(config.wrong_vol, 1);
        am.play(config.wrong_music, 1);
        yield return timeBuffer(config.feedback_buffer_time);

        View.onSwitchSprite.Invoke(EView.Wrong, "off");
    }

    /// <summary>
    /// Ends feedback for one question. It hides the still picture and stops channel 1, advances the
    /// subview one step along the scene's axis, and optionally hides it. After
    /// after_feedback_buffer_time it clears is_feedbacking.
    /// </summary>
    IEnumerator afterFeedbackDefault(string anchor = "") {
        if (config.scene_type == SceneType.Motionless) {
            View.onSwitchSprite.Invoke(EView.TopScroll, "off");
        }
        am.stop(1);

        switch(config.scene_type) {
            case SceneType.XAxis:
                    subview.moveXComponents();
                    break;
            case SceneType.YAxis:
                    subview.moveYComponents();
                    break;
            case SceneType.ZAxis:
                // With is_movable, the view is moved to center and the Z components advance a full
                // step (1). Otherwise they advance half a step (0.5).
                if (config.is_movable) {
                    View.onMoving.Invoke("center");
                    subview.moveZComponents(1);
                }
                else {
                    subview.moveZComponents(0.5f);
                }
                break;
            default:
                break;
        }

        if (config.hide_subview == true && config.scene_type != SceneType.Motionless) {
            subview.hide();   
        }

        yield return timeBuffer(config.after_feedback_buffer_time);

        is_feedbacking = false;
        Utils.log(string.Format("is_feedbacking: {0}", is_feedbacking));
    }

    public override void detectDefault(Player player) {
        // The detecting state is raised for this player only while this call runs and is lowered
        // after detectCore.
        dm.setDetectingState(player.index(), true);
        base.detectDefault(player);
        // To modify the database
        to_modify = false;
        // to_modify is true only in the frame whose window reaches past modify_buffer. For
        // example, with detect_time 1.99, deltaTime 0.02 and modify_buffer 2.0, the check passes,
        // and the next modification waits until detect_time passes 2.0 + interval_buffer.
        if(detect_time < modify_buffer && modify_buffer < (detect_time + Time.deltaTime)) {  // ensure detect_time increase monotonically
            to_modify = true;
            Utils.log(string.Format("modify_buffer: {0}, detect_time: {1:F4}", modify_buffer, detect_time));
            modify_buffer += interval_buffer;
        }

        List<Pose> detecting_poses = Linker.labelToPoses(options.left);
        dm.detectCore(player, detecting_poses, 0, to_modify);
        dm.setDetectingState(player.index(), false);
    }

    public override void onMatchedListener(int index) {
        base.onMatchedListener(index);
        StartCoroutine(processAfterMatched(index));
    }

    protected override bool isSuccess() {
        return base.isSuccess();
    }

    protected override float getRoundScore() {
        return base.getRoundScore();
    }

    /// <summary>
    /// Places question sprites into the scene sequence in slots of three. Each run of three scenes
    /// with at least one null slot takes the next question in a randomly chosen null slot; a run
    /// with no null is skipped without using a question. For example, scenes [A, null, B, null,
    /// null, C] with three questions put the first at index 1, the second at 3 or 4, and append the
    /// third as a shuffled group of itself and two nulls, giving nine entries.
    /// </summary>
    List<Sprite> mergeSceneAndQuestion(List<Sprite> scenes, List<Sprite> questions) {
        // The scene list is copied so that filling null slots does not modify the config's own
        // list.
        List<Sprite> total_imgs = new List<Sprite>(scenes);
        int n_scenes = scenes.Count;
        int n_questions = questions.Count;
        int scenes_index = 0;
        int questions_index = 0;
        System.Random random = new System.Random();
        // Only complete runs of three are visited; if the scene count is not a multiple of three,
        // the trailing one or two scenes never receive a question.
        while(scenes_index + 2 <  n_scenes && questions_index < n_questions) {
            List<Sprite> _3imgs = total_imgs.GetRange(scenes_index, 3);
            List<int> null_idxes = findNullIndexs(_3imgs);
            if (null_idxes.Count > 0 ) {
                int insert_index = scenes_index + null_idxes[random.Next(0, null_idxes.Count)];
                total_imgs[insert_index] = questions[questions_index];
                questions_index++;
            }
            scenes_index += 3;
        }
        
        // Questions left over once the scenes run out are each appended as a shuffled group of
        // themselves and two nulls, so the scroll keeps its groups of three.
        while (questions_index < n_questions) {
            List<Sprite> _3imgs = new List<Sprite>(){
                questions[questions_index], null, null
            };
            _3imgs = Utils.shuffleList<Sprite>(_3imgs);
            foreach(Sprite s in _3imgs) {
                total_imgs.Add(s);
            }
            questions_index++;
        }
        return total_imgs;
    }

    /// <summary>
    /// Returns the positions of null entries in sprites, in ascending order; the result is empty if
    /// the list has no nulls.
    /// </summary>
    List<int> findNullIndexs(List<Sprite> sprites) {
        List<int> idxes = new List<int>();
        for(int i = 0, max = sprites.Count; i < max; i++) {
            if (sprites[i] == null) {
                idxes.Add(i);
            }
        }
        return idxes;
    }

}
