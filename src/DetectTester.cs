/*
 * Drives one detection run for one or two pose labels with a single player, ending when the
 * detection manager reports a match or the M key is pressed. After loading finishes, detectTest
 * sets each player's game stage and target labels and starts detection with defaultDetect. It then
 * counts detect_time in a waiting loop, and defaultDetect reads that time to decide on to_modify
 * frames. On a match, onMatchedListener logs the accuracy and threshold of each pose and works out
 * how far the matched pose falls short of its thresholds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Float_nList = CSharpExpansion.NumList<float>;

public class DetectTester : MonoBehaviour {

    public DetectManager dm;
    public PlayerManager pm;
    public PoseLabel left;
    public PoseLabel right;

    private readonly float MODIFY_BUFFER = ConfigData.MODIFY_BUFFER;
    private float modify_buffer = ConfigData.MODIFY_BUFFER;
    private float interval_buffer = 0.2f;

    List<Pose> poses;
    Player player;
    bool matched;
    bool to_modify;
    float detect_time;
    Float_nList acc_list;
    Float_nList thres_list;
    Float_nList gap_list;

    void Awake() {
        gap_list = new Float_nList(1);
        thres_list = new Float_nList(1);
    }

    // Start is called before the first frame update
    void Start() {
        pm.init(1);
        player = pm.getPlayer(0);
        player.setId("9527");
        pm.setPosition(0, new Vector3(0, -0.85f, -8.55f));

        dm.addOnMatchedListener(onMatchedListener);

        dm.onAllResourcesLoaded.AddListener(() => {
            StartCoroutine(detectTest());
        });
        dm.loadMultiPostures(new List<PoseLabel> { left, right });
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.M)) {
            matched = true;
        }
    }

    IEnumerator detectTest() {

        matched = false;
        detect_time = 0;
        modify_buffer = MODIFY_BUFFER;

        // PoseLabel.None in right means one label only, so the targets and poses come from left
        // alone.
        if (right == PoseLabel.None) {
            foreach (Player p in pm.getPlayers()) {
                p.writeGameStage(GameStage.Game2);
                p.setTargetLabel(new PoseLabel[] { left });
            }
            poses = Linker.labelsToPoses(left);
        } else {
            foreach (Player p in pm.getPlayers()) {
                p.writeGameStage(GameStage.Game2);
                p.setTargetLabel(new PoseLabel[] { left, right });
            }
            poses = Linker.labelsToPoses(left, right);
        }

        dm.resetState(poses);
        dm.setDetectingPoses(poses);
        dm.startRecord();
        dm.resetInitPos();
        dm.setDetectDelegate(defaultDetect);
        // detect_time grows here, by the frame time at each pass, rather than in defaultDetect;
        // each pass waits one frame's duration.
        while (!matched) {
            detect_time += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Reached once matched is set, either by onMatchedListener or by the M key in Update.
        dm.stopRecord(true);
        dm.resetListener();
        dm.checkListenerNumber();
        pm.resetCountDict();
    }

    public void defaultDetect(Player player) {
        to_modify = false;
        // There is no enable flag here, so a to_modify frame fires every time detect_time crosses
        // modify_buffer, which then moves on by 0.2 s.
        if (detect_time < modify_buffer && modify_buffer < detect_time + Time.deltaTime) {
            to_modify = true;
            modify_buffer += interval_buffer;
            Utils.log($"modify_buffer: {modify_buffer}, detect_time: {detect_time:F4}");
        }

        dm.detectCore(player, poses, 0, to_modify);
    }

    public void onMatchedListener(int index) {
        matched = true;
        Utils.log($"index: {index}");
        foreach (Pose pose in poses) {
            Utils.log($"Pose: {pose}, Accuracy: {Utils.arrayToString(player.getAccuracy(pose))}, Threshold: {Utils.arrayToString(player.getThreshold(pose))}");
        }

        // Reads from player, the first player, whatever index the event passed.
        Pose matched_pose = player.getMatchedPose();
        debugAccuracyGap(player, matched_pose);
    }

    public void onAllMatchedFinishedListener() {
        Utils.log("");
    }

    public void onMatchEndedFinishedListener() {
        Utils.log("");
    }

    void debugAccuracyGap(Player player, Pose matched_pose) {
        acc_list = new Float_nList(player.getAccuracy(matched_pose));
        thres_list = new Float_nList(player.getThreshold(matched_pose));
        // Keeps only the shortfalls: accuracies [0.9, 0.5] and thresholds [0.7, 0.6] give a
        // per-element difference of [0.2, -0.1], and clamping positive values to 0 yields [0,
        // -0.1].
        gap_list = acc_list - thres_list;
        for (int i = 0; i < gap_list.Length(); i++) {
            if (gap_list[i] > 0) {
                gap_list[i] = 0;
            }
        }
    }
}
