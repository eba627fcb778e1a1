/*
 * Runs a detection test for one pose label with one player, until the player's count for that
 * label reaches target_matched_count. When the detection manager reports that all resources are
 * loaded, a coroutine sets up a detection round and sets it up again after each match. The
 * coroutine and onMatchedListener share matched_count. The listener raises it from the player's
 * label count, and the coroutine sees the change on its next frame, waits buffer_after_matched
 * seconds, resets detection state and installs defaultDetect again. Update rebuilds a debug text
 * every frame, and OnGUI draws it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Float_nList = CSharpExpansion.NumList<float>;

public class DetectTest1Label : MonoBehaviour {

    public DetectManager dm;

    public PlayerManager pm;

    Player player;

    public PoseLabel label_to_detect;

    List<Pose> poses_to_detect;

    [Space]
    public DetectMode detect_mode = DetectMode.Training;

    [Space]
    public int target_matched_count = 1;

    private int matched_count;

    /// <summary>
    /// Starts at -1 so the first loop pass, where matched_count is 0, counts as a change and sets
    /// detection up with no wait.
    /// </summary>
    private int prev_matched_count = -1;

    [Space]
    public float buffer_after_matched = 2f;

    [Header("是否要調降門檻值")]
    public bool enable_threshold_modification;

    /// <summary>
    /// Seconds of detection before the first to_modify frame; it is copied into modify_buffer at
    /// each new round.
    /// </summary>
    public float MODIFY_BUFFER = ConfigData.MODIFY_BUFFER;

    public float interval_buffer = 0.2f;

    /// <summary>
    /// Moving target time for the next to_modify frame; each time detection time crosses it, it
    /// moves on by interval_buffer.
    /// </summary>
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
        // Registered before loadMultiPostures, so the coroutine and the debug output start
        // whenever loading completes, even if the event fires during that call.
        dm.onAllResourcesLoaded.AddListener(() => {
            StartCoroutine(detectionTest());
            can_update_debug_message = true;
        });
        // Gives debug_gap a one-element list, which updateDebugMessage prints every frame once
        // loading is done.
        dm.debug_gap = new Float_nList(1);

        List<PoseLabel> labels = new List<PoseLabel>();
        labels.Add(label_to_detect);
        dm.loadMultiPostures(labels);
        poses_to_detect = Linker.labelToPoses(label_to_detect);

        pm.init(1);
        player = pm.getPlayer(0);
        player.setId("1111");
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
        matched_count = 0;
        dm.setDetectingPoses(poses_to_detect);
        
        // When the listener's count reaches the target, the loop ends at once, so no new round is
        // set up after the final match.
        while (matched_count < target_matched_count) {
            // 狀態改變
            if (matched_count != prev_matched_count) {

                // Waits only after a real match; on the first pass matched_count is 0 and set-up
                // starts at once.
                if(matched_count > 0) {
                    yield return new WaitForSeconds(buffer_after_matched);
                }

                dm.resetState(poses_to_detect);
                dm.resetInitPos();
                dm.startRecord();
                detect_time = 0;
                modify_buffer = MODIFY_BUFFER;
                dm.setDetectDelegate(defaultDetect);
                is_delegate_set = true;
            } 
            // Updated after the set-up, so each count change causes one wait and one reset.
            prev_matched_count = matched_count;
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
        to_modify = false;
        // Fires on the frame whose time span crosses modify_buffer. With modify_buffer 3 and 0.02
        // s frames, detect_time 2.99 passes because 2.99 < 3 < 3.01. modify_buffer then becomes
        // 3.2, so the next one fires about 0.2 s later. With the flag off, to_modify stays false.
        if (enable_threshold_modification && detect_time < modify_buffer && modify_buffer < detect_time + Time.deltaTime) {
            to_modify = true;
            Utils.log($"Modify! detect_time: {detect_time}");
            modify_buffer += interval_buffer;
        }
        dm.detectCore(player, poses_to_detect, 0, to_modify);
        detect_time += Time.deltaTime;
    }

    void onMatchedListener(int index) {
        Utils.log("OnMatched!");
        dm.stopRecord(true);
        is_delegate_set = false;

        Player matched_player = pm.getPlayer(index);
        Pose matched_pose = matched_player.getMatchedPose();
        matched_player.countPose(matched_pose);
        int count = matched_player.getPoseCount(matched_pose);
        Utils.log($"Player {index} matched pose: {matched_pose}, count: {count}");
        // Progress comes from the player's count for label_to_detect, not from the count of the
        // one pose just matched; the coroutine reacts to the new value on its next frame.
        matched_count = matched_player.getLabelCount(label_to_detect);
    }

    void OnGUI() {
        GUI.skin.label.fontSize = 50;
        GUI.color = Color.black;
        GUI.Label(new Rect(50, 50, Screen.width- 50, Screen.height - 50), sb_debug.ToString());
    }

    void updateDebugMessage() {
        sb_debug.Clear();
        if(poses_to_detect != null) {
            for (int i = 0; i < poses_to_detect.Count; i++) {
                sb_debug.Append("Acc: ");
                sb_debug.Append(Utils.arrayToString(player.getAccuracy(poses_to_detect[i])));
                sb_debug.Append("\n");

                sb_debug.Append("Thres: ");
                sb_debug.Append(Utils.arrayToString(player.getThreshold(poses_to_detect[i])));
                sb_debug.Append("\n");

                sb_debug.Append("Gap: ");
                // debug_gap is the same list for every pose, so each pose's block shows the same
                // gap values.
                sb_debug.Append(dm.debug_gap.ToString(decimal_place: 4));
                sb_debug.Append("\n");

            }
        }
        
        sb_debug.Append($"Matched Count: {matched_count}");
        sb_debug.Append("\n");

        sb_debug.Append($"Coroutine: {is_detectionTest_coroutine_running}");
        sb_debug.Append("\n");

        sb_debug.Append($"Is Detecting: {is_delegate_set}");
        sb_debug.Append("\n");

        sb_debug.Append($"to_modify: {to_modify}");
    }
}
