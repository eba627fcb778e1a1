/*
 * Runs a detection test over several pose labels with one player. Each label is dropped from
 * detection once the player's count for it reaches target_matched_count, and the test stops when
 * every label has. After loading finishes, a coroutine sets up a detection round on its first pass
 * and again buffer_after_matched seconds after each match, using only the labels still left.
 * onMatchedListener sets the matched flag, counts the matched pose and calls
 * checkCountAndUpdateLabelsToDetect, which shrinks labels_except_for_reached and sets
 * all_poses_reached_target_count; the coroutine reads both. Update rebuilds a debug text each
 * frame, and OnGUI draws it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Float_nList = CSharpExpansion.NumList<float>;

public class DetectTestNLabels : MonoBehaviour {

    public DetectManager dm;

    public PlayerManager pm;

    Player player;

    public List<PoseLabel> labels_to_detect;

    /// <summary>
    /// A copy of labels_to_detect made in Start, so removing reached labels leaves the Inspector
    /// list unchanged.
    /// </summary>
    private List<PoseLabel> labels_except_for_reached;

    [Space]
    public DetectMode detect_mode = DetectMode.Training;

    [Space]
    public int target_matched_count = 2;

    bool all_poses_reached_target_count;

    /// <summary>
    /// Lets the coroutine's first pass set up detection with no wait; it is cleared after that
    /// first set-up.
    /// </summary>
    bool is_first_time = true;

    bool matched;

    [Space]
    public float buffer_after_matched = 2f;

    [Header("是否要調降門檻值")]
    public bool enable_threshold_modification;

    public float MODIFY_BUFFER = ConfigData.MODIFY_BUFFER;

    public float interval_buffer = 0.2f;

    private float modify_buffer = ConfigData.MODIFY_BUFFER;

    private bool to_modify;

    private float detect_time;

    private StringBuilder sb_debug = new StringBuilder();

    bool is_detectionTest_coroutine_running;

    bool is_delegate_set;

    bool can_update_debug_message;

    // Start is called before the first frame update
    void Start() {
        dm.addOnMatchedListener(onMatchedListener);
        // Added before loading starts, so the completion event reaches it however soon it fires.
        dm.onAllResourcesLoaded.AddListener(() => {
            StartCoroutine(detectionTest());
            can_update_debug_message = true;
        });
        dm.debug_gap = new Float_nList(1);

        dm.loadMultiPostures(labels_to_detect);
        labels_except_for_reached = new List<PoseLabel>(labels_to_detect);

        pm.init(1);
        player = pm.getPlayer(0);
        player.setId("3333");
        player.setGender(Gender.Girl);
    }

    // Update is called once per frame
    void Update() {
        if (can_update_debug_message) {
            updateDebugMessage();
        }
    }

    IEnumerator detectionTest() {
        Utils.log("IEnumerator detectionTest Starts");
        is_detectionTest_coroutine_running = true;
        // Ends as soon as checkCountAndUpdateLabelsToDetect reports every label reached, with no
        // wait and no new round.
        while (!all_poses_reached_target_count) {         
            // 狀態改變
            if (matched || is_first_time) {

                if (!is_first_time) {
                    yield return new WaitForSeconds(buffer_after_matched);
                }

                // Only the labels still short of the target are detected, but state is reset for
                // the poses of every label.
                dm.setDetectingPoses(Linker.labelsToPoses(labels_except_for_reached));
                dm.resetState(Linker.labelsToPoses(labels_to_detect));
                dm.resetInitPos();
                dm.startRecord();
                detect_time = 0;
                modify_buffer = MODIFY_BUFFER;
                dm.setDetectDelegate(defaultDetect);
                is_delegate_set = true;
                // Cleared after the wait, so a match that arrives during the wait still leads to
                // just this one set-up.
                matched = false;
                is_first_time = false;
            }
            yield return null;
        }
        
        Utils.log("Target_matched_count Reached!");

        dm.resetListener();
        pm.resetCountDict();
        Utils.log("IEnumerator detectionTest Ends");
        is_detectionTest_coroutine_running = false;
    }

    void defaultDetect(Player player) {
        dm.detect_mode = detect_mode;

        // Modification
        to_modify = false;
        if (enable_threshold_modification && detect_time < modify_buffer && modify_buffer < detect_time + Time.deltaTime) {
            to_modify = true;
            Utils.log($"Modify! detect_time: {detect_time}");
            modify_buffer += interval_buffer;
        }

        // The pose list is rebuilt from the remaining labels on every call, so a label removed in
        // the listener stops being detected on the next frame.
        dm.detectCore(player, Linker.labelsToPoses(labels_except_for_reached), 0, to_modify);
        detect_time += Time.deltaTime;
    }

    void onMatchedListener(int index) {
        Utils.log("OnMatched!");
        matched = true;
        dm.stopRecord(true);
        is_delegate_set = false;

        Player matched_player = pm.getPlayer(index);
        Pose matched_pose = matched_player.getMatchedPose();
        Utils.log("matched_pose: " + matched_pose.ToString());
        matched_player.countPose(matched_pose);

        // 檢查目前count並更新要偵測的labels
        checkCountAndUpdateLabelsToDetect();
    }

    /// <summary>
    /// Sets the all-reached flag unless some remaining label's count is below the target, and
    /// removes at most one label per call: the last reached one in list order. Example with labels
    /// A and B and a target of 2: when A reaches 2, index is 0 and B keeps the flag false, so A is
    /// removed. When B later reaches 2, the list is [B], the flag stays true and the list empties.
    /// An empty list leaves the flag true.
    /// </summary>
    void checkCountAndUpdateLabelsToDetect() {
        int index = -1;
        all_poses_reached_target_count = true;
        for (int i = 0; i < labels_except_for_reached.Count; i++) {
            // Counts are read from player, the first player set in Start, rather than from the
            // player the listener looked up by index.
            if (player.getLabelCount(labels_except_for_reached[i]) >= target_matched_count) {
                index = i;
                Utils.log($"PoseLabel Reached: {labels_except_for_reached[i]}");
            } else {
                all_poses_reached_target_count = false;
            }
        }
        if (index != -1) {
            labels_except_for_reached.RemoveAt(index);
            Utils.log($"labels_except_for_reached.Count: {labels_except_for_reached.Count}");
        }
    }

    void OnGUI() {
        GUI.skin.label.fontSize = 60;
        GUI.color = Color.black;
        GUI.Label(new Rect(20, 20, Screen.width - 20, Screen.height - 20), sb_debug.ToString());
    }

    void updateDebugMessage() {
        sb_debug.Clear();
        if (labels_except_for_reached != null) {
            for (int i = 0; i < labels_except_for_reached.Count; i++) {
                // Lists only the labels not yet reached, each with its count, followed by the
                // accuracy, threshold and shared gap of each of its poses.
                sb_debug.Append($"{labels_except_for_reached[i]} Count: {player.getLabelCount(labels_except_for_reached[i])}");
                sb_debug.Append("\n");

                List<Pose> poses = Linker.labelsToPoses(labels_except_for_reached[i]);
                for (int j = 0; j < poses.Count; j++) {
                    sb_debug.Append($"{poses[j]}");
                    sb_debug.Append("\n");

                    sb_debug.Append("Acc: ");
                    sb_debug.Append(Utils.arrayToString(player.getAccuracy(poses[j])));
                    sb_debug.Append("\n");

                    sb_debug.Append("Thres: ");
                    sb_debug.Append(Utils.arrayToString(player.getThreshold(poses[j])));
                    sb_debug.Append("\n");

                    sb_debug.Append("Gap: ");
                    sb_debug.Append(dm.debug_gap.ToString(decimal_place: 4));
                    sb_debug.Append("\n");
                }
            }
        }
        
        sb_debug.Append("\n");
        sb_debug.Append($"Coroutine: {is_detectionTest_coroutine_running}");
        sb_debug.Append("\n");

        sb_debug.Append($"Is Detecting: {is_delegate_set}");
        sb_debug.Append("\n");

        sb_debug.Append($"to_modify: {to_modify}");
    }
}
