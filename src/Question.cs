/*
 * Builds and serves quiz content for questions answered by pose. Question keeps the shared round
 * layout: ROUND rounds and NUMBERS[r] questions in round r, with previousNumber turning a round
 * into an offset into a flat list. SingleQuestion keeps each picture and its expected label in one
 * flat list, while ChoiceQuestion keeps per-round lists of two-choice items with parallel (left,
 * right) answer flags. Everything is fixed in the constructors, and callers then read by (round,
 * number) and check a selection with isCorrect.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// One two-choice item: the question picture plus the sprites shown in the left and right slots;
/// mirrorChoice returns a copy with the two slots swapped and the question kept.
/// </summary>
public struct Choice
{
    public Sprite question;
    public Sprite left, right;

    public static Choice mirrorChoice(Choice choice)
    {
        return new Choice { question = choice.question, left = choice.right, right = choice.left };
    }
}
public class Question
{
    public List<PoseLabel> labels;
    protected int ROUND;
    protected List<int> NUMBERS;
    protected int round;
    protected int number;
    protected int[] shuffled_idxs;
    public int getRound() { return round; }
    public int getTotalRound() { return ROUND; }
    public int getNumber(int round) { return NUMBERS[round]; }
    public List<int> getTotalNumber() { return NUMBERS; }
    public virtual int getQuestionNumber() { return 0; }
    public virtual (Sprite, PoseLabel) getQuestion(int round, int number) { return (null, PoseLabel.None); }
    public virtual List<Sprite> getRoundSprites(int round) { return new List<Sprite>(); }
    public virtual (Choice, Options) getChoice(int round, int number) { Choice c = new Choice { question = null, left = null, right = null }; return (c, new Options { left = PoseLabel.None, right = PoseLabel.None }); }
    public virtual List<List<(int, int)>> getAnswers() { return new List<List<(int, int)>>(); }
    public virtual (int, int) getAnswer(int round, int number) { return (-1, -1); }
    public virtual bool isCorrect(int round, int number, string selection = "left") { return false; }
    /// <summary>
    /// Sums NUMBERS over the rounds before curr_round to give the flat index of that round's first
    /// question. curr_round is clamped to the round count, so passing one past the last round
    /// yields the total. With NUMBERS [3, 3], previousNumber(1) is 3 and previousNumber(2) is 6.
    /// </summary>
    public int previousNumber(int curr_round)
    {
        int offset = 0, i;
        int total_rounds = NUMBERS.Count;
        curr_round = Math.Min(curr_round, total_rounds);
        for (i = 0; i < curr_round; i++)
        {
            offset += NUMBERS[i];
        }
        return offset;
    }
    public virtual (PoseLabel, PoseLabel) getDistinguishedPoseLabel(int round, int number) { return (PoseLabel.None, PoseLabel.None); }
    /// <summary>
    /// Smoothed share of the right-hand count: one is added to each side, so zero counts give 0.5
    /// and there is no division by zero. With left 3 and right 1 the result is 2 / 6, about 0.33.
    /// </summary>
    public float computeOptionProbability(float left, float right)  // (right+1) / (left+right+2)
    {
        left += 1; right += 1;
        return right / (left + right);
    }
    /// <summary>
    /// Sums the seen counts of every pose linked to the label. The dictionary indexer throws if any
    /// linked pose is missing as a key, so pose_count_dict must hold all of them.
    /// </summary>
    public int getLabelCount(Dictionary<Pose, int> pose_count_dict, PoseLabel label)
    {
        int count = 0;
        foreach (Pose pose in Linker.labelToPoses(label))
        {
            count += pose_count_dict[pose];
        }
        return count;
    }
    public int[] getShuffledIndexes()
    {
        return shuffled_idxs;
    }

}
public class SingleQuestion : Question
{
    private List<(Sprite, PoseLabel)> questions;
    private List<PoseLabel> answers;
    /// <summary>
    /// keys[i] supplies the picture (only its first sprite is used) and values[i].left the expected
    /// label for entry i. With shuffle there are single_scale rounds, each showing every entry once
    /// in shuffled order; without it there is one round per entry, repeating that entry
    /// single_scale times. Two entries A, B with scale 3 give [A,A,A],[B,B,B], or three rounds such
    /// as [B,A],[A,B],[A,B].
    /// </summary>
    public SingleQuestion(List<List<Sprite>> keys = null, List<Options> values = null, int single_scale = 3, bool shuffle = false)
    {
        int i, j, x;
        int curr_count = keys.Count;
        int answer_count = values.Count;
        this.questions = new List<(Sprite, PoseLabel)>();
        this.answers = new List<PoseLabel>();

        // On a length mismatch the constructor logs and returns early, leaving ROUND, NUMBERS and
        // labels unset.
        if (curr_count != answer_count)
        {
            Utils.error(String.Format("#keys: {0}, #values: {1}, 數量應為 1 : 1", curr_count, answer_count));
            return;
        }

        Sprite sprite;
        PoseLabel pose_label;
        if (shuffle)
        {
            this.ROUND = single_scale;  // user-defined shuffle
            this.NUMBERS = new List<int>();
            for (i = 0; i < ROUND; i++) this.NUMBERS.Add(curr_count);
        }
        else
        {
            this.ROUND = curr_count;    // default
            this.NUMBERS = new List<int>();
            for (i = 0; i < ROUND; i++) this.NUMBERS.Add(single_scale);
        }
        HashSet<PoseLabel> curr_label_counter = new HashSet<PoseLabel>();
        if (shuffle)
        {
            int[] shuffled_idxs = Utils.rangeArray(0, curr_count);
            
            for (i = 0; i < ROUND; i++)
            {
                shuffled_idxs = Utils.shuffleArray(shuffled_idxs);
                for (j = 0; j < curr_count; j++)
                {
                    x = shuffled_idxs[j];
                    sprite = keys[x][0];
                    pose_label = values[x].left;
                    questions.Add((sprite, pose_label));
                    curr_label_counter.Add(pose_label);
                }
            }
        }
        else
        {
            for (i = 0; i < curr_count; i++)
            {
                for (j = 0; j < NUMBERS[i]; j++)
                {
                    pose_label = values[i].left;
                    questions.Add((keys[i][0], pose_label));
                    curr_label_counter.Add(pose_label);
                }
            }
        }
        this.labels = curr_label_counter.ToList();
        Utils.log(String.Format("ROUND: {0}, NUMBER: {1}", ROUND, Utils.listToString(NUMBERS)));
    }

    /// <summary>
    /// Adds the round's offset from previousNumber to number to index the flat list; with NUMBERS
    /// [3, 3], round 1 number 2 reads entry 5.
    /// </summary>
    public override (Sprite, PoseLabel) getQuestion(int round, int number)
    {
        int index = previousNumber(round) + number;
        return questions[index];
    }

    public override List<Sprite> getRoundSprites(int round)
    {
        List<Sprite> sprites = new List<Sprite>();
        Sprite sprite;
        int curr_index = previousNumber(round), next_index = previousNumber(round + 1);
        Utils.log(String.Format("round: {0}, curr_index: {1}, next_index: {2}", round, curr_index, next_index));
        for (int i = curr_index; i < next_index; i++)
        {
            (sprite, _) = questions[i];
            sprites.Add(sprite);
        }
        return sprites;
    }

    /// <summary>
    /// Counts questions across all rounds, unlike ChoiceQuestion, whose version returns the round
    /// count.
    /// </summary>
    public override int getQuestionNumber()
    {
        return questions.Count;
    }
    /// <summary>
    /// The selection is correct only when it equals the expected label's enum name exactly, case
    /// included.
    /// </summary>
    public override bool isCorrect(int round, int number, string selection)
    {
        string answer;
        (_, PoseLabel pose_label) = getQuestion(round, number);
        answer = pose_label.ToString();
        if (selection.Equals(answer))
            return true;
        return false;
    }

}
public class ChoiceQuestion : Question
{
    // defensive 需要知道正確答案、防止 kinect 抓下一個 sprite 發生來不及接取 infrared / skeleton 的問題
    private List<List<(Choice, Options)>> questions;
    private List<List<(int, int)>> answers;
    /// <summary>
    /// keys[i] holds round i's question pictures. sprite_values[i], when given, holds two answer
    /// sprites per picture at indexes 2j and 2j+1, so it needs twice as many entries.
    /// pose_count_dict gives how often each pose was seen and must be non-null, since every round
    /// reads from it.
    /// </summary>
    public ChoiceQuestion(List<List<Sprite>> keys = null, List<Options> values = null, List<List<Sprite>> sprite_values = null, bool shuffle = false, Dictionary<Pose, int> pose_count_dict = null)
    {
        int curr_count, i, j;
        int total_round = keys.Count;
        this.ROUND = total_round;
        this.NUMBERS = new List<int>();
        this.questions = new List<List<(Choice, Options)>>();
        this.answers = new List<List<(int, int)>>();  // 確保 (0, 1)、(1, 0) 出現機率相當
        HashSet<PoseLabel> curr_label_counter = new HashSet<PoseLabel>();
        List<(Choice, Options)> choice_options;
        List<(int, int)> curr_answers;
        List<Sprite> curr_sprites_array, curr_sprite_values;
        Choice choice;
        Options options;
        System.Random rnd = new System.Random();
        for (i = 0; i < total_round; i++)
        {
            curr_sprites_array = keys[i];
            if (sprite_values == null)
            {
                curr_sprite_values = null;
                Utils.log("sprite_values == null");
            }
            else
            {
                curr_sprite_values = sprite_values[i];
            }
            curr_count = curr_sprites_array.Count;
            NUMBERS.Add(curr_count);
            // Each round its own option pair; a single pair (as the editor saves it) serves every round.
            options = values.Count > i ? values[i] : values[0];
            
            float left = getLabelCount(pose_count_dict, options.left);
            float right = getLabelCount(pose_count_dict, options.right);
            // p is the chance that a question's target is the left label. It rises as the right
            // label is seen more often, so the less-seen label is asked more often.
            float p = computeOptionProbability(left, right);
            Utils.log(String.Format("{0}: {1}, {2}: {3}, P(options): {4}", options.left, left, options.right, right, p));

            curr_label_counter.Add(options.left);
            curr_label_counter.Add(options.right);

            // 計算選項機率
            choice_options = new List<(Choice, Options)>();
            curr_answers = new List<(int, int)>();

            for (j = 0; j < curr_count; j++)
            {
                // On a draw below p the answer is (1, 0) and the left slot is correct; otherwise
                // it is (0, 1) and the right slot is correct. In both branches
                // curr_sprite_values[2j] goes into the correct slot and curr_sprite_values[2j+1]
                // into the other.
                if (rnd.NextDouble() < p)
                {
                    if (curr_sprite_values == null)
                        choice = new Choice { question = curr_sprites_array[j], left = null, right = null };
                    else
                        choice = new Choice { question = curr_sprites_array[j], left = curr_sprite_values[2 * j], right = curr_sprite_values[2 * j + 1] };
                    curr_answers.Add((1, 0));
                    Utils.log("round: " + i.ToString() + ", num: " + j.ToString() + ", " + "(1, 0)");
                }
                else
                {
                    if (curr_sprite_values == null)
                        choice = new Choice { question = curr_sprites_array[j], left = null, right = null };
                    else
                        choice = new Choice { question = curr_sprites_array[j], left = curr_sprite_values[2 * j + 1], right = curr_sprite_values[2 * j] };
                    curr_answers.Add((0, 1));
                    Utils.log("round: " + i.ToString() + ", num: " + j.ToString() + ", " + "(0, 1)");
                }
                choice_options.Add((choice, options));
            }

            questions.Add(choice_options);
            answers.Add(curr_answers);
        }
        Utils.log("answers: " + Utils.listToString2(answers));
        this.labels = curr_label_counter.ToList();
        this.shuffled_idxs = Utils.rangeArray(0, questions.Count);
        // Shuffling reorders whole rounds and keeps questions, answers and NUMBERS aligned. Each
        // entry of shuffled_idxs is the original round index now at that position, and
        // getShuffledIndexes exposes this.
        if (shuffle)
        {
            this.shuffled_idxs = Utils.shuffleArray(this.shuffled_idxs);
            List<List<(Choice, Options)>> tmp_q = new List<List<(Choice, Options)>>();
            List<List<(int, int)>> tmp_a = new List<List<(int, int)>>();
            j = 0;
            foreach (int original_round in shuffled_idxs)
            {
                tmp_q.Add(questions[original_round]);
                tmp_a.Add(answers[original_round]);
                NUMBERS[j++] = questions[original_round].Count;
            }
            questions = tmp_q;
            answers = tmp_a;
        }
    }
    public override (Choice, Options) getChoice(int round, int number)
    {
        return questions[round][number];
    }
    public override int getQuestionNumber()
    {
        return this.ROUND;
    }
    public override List<List<(int, int)>> getAnswers()
    {
        return answers;
    }
    public override (int, int) getAnswer(int round, int number)
    {
        return answers[round][number];
    }
    /// <summary>
    /// left checks the first flag and right the second; any other string counts as wrong. An
    /// out-of-range round or number is logged with the sizes that exist and also returns false.
    /// </summary>
    public override bool isCorrect(int round, int number, string selection = "left")
    {
        try
        {
            (int, int) answer = getAnswer(round, number);
            Utils.log(String.Format("answer: {0}", answer));
            (Choice _, Options options) = questions[round][number];
            Utils.log(String.Format("round: {0}, number: {1}, left: {2}, right: {3}", round, number, options.left, options.right));
            if (selection.Equals("left"))
                return (answer.Item1 == 1);
            else if (selection.Equals("right"))
                return (answer.Item2 == 1);
            else
                return false;
        }
        catch (ArgumentOutOfRangeException ex)
        {
            if (round < answers.Count)
            {
                Utils.error(
                    String.Format("round: {0}, number: {1}, numbers: {2}", round, number, Utils.listToString(getTotalNumber()))
                    + String.Format("#answers: {0}, #answers[{1}]: {2} | {3}", answers.Count, round, answers[round].Count, ex.Message)
                );
            }
            else
            {
                Utils.error(
                    String.Format("round: {0}, number: {1}, numbers: {2}, ", round, number, Utils.listToString(getTotalNumber()))
                    + String.Format("#answers: {0} | {1}", answers.Count, ex.Message)
                );
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the target label first and the other label second, chosen by which answer flag is
    /// set. With answer (0, 1) and options left A, right B, it returns (B, A).
    /// </summary>
    public override (PoseLabel, PoseLabel) getDistinguishedPoseLabel(int round, int number)
    {
        (int, int) answer;
        try
        {
            answer = answers[round][number];
        }
        catch (ArgumentOutOfRangeException)
        {
            answer = answers[0][0];
            try
            {
                Utils.log(String.Format("round: {0}, number: {1}, #answers: {2}, #answers[round]: {3}", round, number, answers.Count, answers[round].Count));
            }
            catch (ArgumentOutOfRangeException)
            {
                Utils.error(String.Format("round: {0}, number: {1}, #answers: {2}", round, number, answers.Count));
            }
            // The fallback is the first question, for its options as for its answer.
            round = number = 0;
        }

        Options option = questions[round][number].Item2;

        if (answer.Item1 == 1)
            return (option.left, option.right);
        else if (answer.Item2 == 1)
            return (option.right, option.left);
        // Reached only when neither flag is 1, which the constructor never produces; both labels
        // are then None.
        Utils.error(String.Format("round: {0}, number: {1} answer 出錯: {2}", round, number, answer));
        return (PoseLabel.None, PoseLabel.None);
    }
}
