/*
 * Detects the players' poses. It loads the comparing parts and the laboratory's statistics when it
 * wakes, and each pose's standards on request. While recording, every frame it calls the game's
 * detect delegate for each player and records the frame. detectCore scores the player's posture
 * against the standards into the player's accuracy slots and decides a match by detect_mode:
 * Training compares every slot with the player's threshold, Testing asks the WuhanLaboratory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityAsync;

public class DetectManager : MonoBehaviour {

    /// <summary>
    /// True once the comparing parts and the laboratory are loaded; GameProject waits for it.
    /// </summary>
    public static bool is_ready = false;

    public PlayerManager pm;
    public DetectMode detect_mode = DetectMode.Training;
    public UnityEvent onAllResourcesLoaded = new UnityEvent();
    public CSharpExpansion.NumList<float> debug_gap;
    public CSharpExpansion.NumList<float> debug_thres;

    private MovementDatas md;
    private MultiPosture mp;
    private WuhanLaboratory laboratory;
    private ExpertMeeting expert_meeting;
    private DetectDelegate detect_delegate;
    private bool is_recording;
    private string file_id;
    private List<Pose> detecting_poses = new List<Pose>();
    private Dictionary<int, bool> detecting_states = new Dictionary<int, bool>();
    private Dictionary<int, Vector3> init_positions = new Dictionary<int, Vector3>();
    private Dictionary<int, RecordData> records = new Dictionary<int, RecordData>();
    private List<UnityAction<int>> matched_listeners = new List<UnityAction<int>>();
    private List<UnityAction> all_matched_finished_listeners = new List<UnityAction>();
    private List<UnityAction> match_ended_finished_listeners = new List<UnityAction>();

    void Awake() {
        md = new MovementDatas();
        mp = new MultiPosture();
        expert_meeting = new ExpertMeeting();
        md.loadMovementDatas();
        laboratory = new WuhanLaboratory();
        initFileId();
        is_ready = true;
    }

    void Update() {
        if (!is_recording) {
            return;
        }
        foreach (Player player in pm.getPlayers()) {
            int index = player.index();
            if (detect_delegate != null && !(detecting_states.ContainsKey(index) && detecting_states[index])) {
                detect_delegate(player);
            }
            // The delegate may have stopped the recording (a matched listener calls stopRecord).
            if (is_recording) {
                records[index].addPosture(player.getPosture());
                foreach (Pose pose in detecting_poses) {
                    records[index].addHistory(pose, player.getAccuracy(pose), player.getThreshold(pose));
                }
            }
        }
    }

    /// <summary>
    /// Loads the standards of every pose of the labels, then raises onAllResourcesLoaded on a later
    /// frame, so a caller finishes setting up before its listeners run.
    /// </summary>
    public async Task loadMultiPostures(List<PoseLabel> labels) {
        Utils.log($"labels: {Utils.listToString(labels)}");
        foreach (Pose pose in Linker.labelsToPoses(labels)) {
            await mp.loadMultiPosture(pose);
        }
        await new WaitForSecondsRealtime(Time.deltaTime);
        onAllResourcesLoaded.Invoke();
    }

    public void setDetectDelegate(DetectDelegate detect_delegate) {
        this.detect_delegate = detect_delegate;
    }

    /// <summary>
    /// The poses whose accuracy and thresholds are recorded each frame.
    /// </summary>
    public void setDetectingPoses(List<Pose> poses) {
        detecting_poses = new List<Pose>(poses);
    }

    /// <summary>
    /// Raised by a detect delegate while it runs; Update does not call the delegate again for
    /// that player until it is lowered.
    /// </summary>
    public void setDetectingState(int index, bool is_detecting) {
        detecting_states[index] = is_detecting;
    }

    public void initFileId() {
        file_id = DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    /// <summary>
    /// Prepares the players for a game: not detecting, with the configured gender.
    /// </summary>
    public void initPlayer() {
        foreach (Player player in pm.getPlayers()) {
            detecting_states[player.index()] = false;
            player.setGender(ConfigData.gender);
        }
    }

    /// <summary>
    /// Keeps each player's position now as the start of the attempt, written with its record.
    /// </summary>
    public void resetInitPos() {
        foreach (Player player in pm.getPlayers()) {
            init_positions[player.index()] = player.transform.position;
        }
    }

    /// <summary>
    /// The players have matched nothing and the poses' accuracy slots are zero again; the
    /// laboratory forgets its readings.
    /// </summary>
    public void resetState(List<Pose> poses) {
        foreach (Player player in pm.getPlayers()) {
            player.setMatchedPose(Pose.None);
            foreach (Pose pose in poses) {
                player.resetAccuracy(pose);
            }
        }
        laboratory.reset();
    }

    public void resetState(Pose pose) {
        resetState(new List<Pose> { pose });
    }

    public void resetState(PoseLabel label) {
        resetState(Linker.labelToPoses(label));
    }

    /// <summary>
    /// Begins an attempt: every pose's accuracy slots start at zero, nothing is matched, and each
    /// player gets a new record.
    /// </summary>
    public void startRecord() {
        resetState(Enum.GetValues(typeof(Pose)).Cast<Pose>().ToList());
        records.Clear();
        foreach (Player player in pm.getPlayers()) {
            records[player.index()] = new RecordData(player, detect_mode);
        }
        is_recording = true;
    }

    /// <summary>
    /// Ends the attempt. With to_save, each player's record is appended as one line to
    /// record_root/Somatosensory/Data/Somatosensory/area/school/class/user/file_id.txt and the
    /// player's data is saved.
    /// </summary>
    public void stopRecord(bool to_save) {
        is_recording = false;
        if (to_save) {
            foreach (Player player in pm.getPlayers()) {
                RecordData record = records[player.index()];
                if (init_positions.ContainsKey(player.index())) {
                    Vector3 init_position = init_positions[player.index()];
                    record.init_position = new float[] { init_position.x, init_position.y, init_position.z };
                }
                record.save(Path.Combine(new string[] {
                    ConfigData.record_root, "Somatosensory", "Data", "Somatosensory",
                    ConfigData.area_code, ConfigData.school_code, ConfigData.class_code,
                    player.getId(), file_id + ".txt"
                }));
                player.savePlayerData();
            }
        }
        foreach (UnityAction listener in match_ended_finished_listeners.ToArray()) {
            listener();
        }
    }

    /// <summary>
    /// Scores the player's posture against every key posture of each pose's standards: the
    /// best-matching key posture's slot takes its accuracy, as ExpertMeeting.computeAccuracy does.
    /// With to_modify (and ConfigData.enable_IRT_modify) the thresholds not yet reached are lowered.
    /// Then Training matches the first pose whose every slot reaches the threshold less irt, and
    /// Testing tests the mean of each pose's slots plus irt in the laboratory and matches its
    /// result. A player matches once per attempt.
    /// </summary>
    public void detectCore(Player player, List<Pose> poses, float irt, bool to_modify) {
        if (player.getMatchedPose() != Pose.None) {
            return;
        }
        Posture posture = player.getPosture();
        foreach (Pose pose in poses) {
            computeAccuracy(player, pose, posture);
            if (to_modify && ConfigData.enable_IRT_modify) {
                float[] accuracy = player.getAccuracy(pose);
                for (int i = 0; i < ConfigData.n_posture; i++) {
                    player.modifyThreshold(pose, i, accuracy[i]);
                }
            }
        }

        switch (detect_mode) {
            case DetectMode.Training:
                foreach (Pose pose in poses) {
                    if (isReached(player, pose, irt, 1f)) {
                        match(player, pose);
                        return;
                    }
                }
                break;
            case DetectMode.Testing:
                laboratory.reset();
                foreach (Pose pose in poses) {
                    // The laboratory holds no None: a None target (MemoryStrategy's first question) is never matched.
                    if (pose == Pose.None) continue;
                    laboratory.pcrTest(pose, player.getAccuracy(pose).Average() + irt);
                }
                Pose result = laboratory.pcrResult();
                if (result != Pose.None) {
                    match(player, result);
                }
                break;
        }
    }

    /// <summary>
    /// Training for one pose: scores the posture as detectCore does and matches once every slot
    /// reaches ratio times its threshold.
    /// </summary>
    public void compareMovement(Player player, Pose pose, float ratio) {
        if (player.getMatchedPose() != Pose.None) {
            return;
        }
        computeAccuracy(player, pose, player.getPosture());
        if (isReached(player, pose, 0f, ratio)) {
            match(player, pose);
        }
    }

    private void computeAccuracy(Player player, Pose pose, Posture posture) {
        List<HumanBodyBones> comparing_parts = md.getCompareParts(pose);
        CSharpExpansion.NumList<double> key_accuracy = new CSharpExpansion.NumList<double>(ConfigData.n_posture);
        foreach (List<Posture> standard_postures in mp.getMultiPostures(pose)) {
            for (int l = 0; l < ConfigData.n_posture; l++) {
                key_accuracy[l] = Math.Max(key_accuracy[l], expert_meeting.getAccuracy(posture, standard_postures[l], comparing_parts));
            }
        }
        var index_max = key_accuracy.GetMaxValueIndex();
        player.getAccuracy(pose)[index_max.Item1] = (float)index_max.Item2;
    }

    private bool isReached(Player player, Pose pose, float irt, float ratio) {
        float[] accuracy = player.getAccuracy(pose);
        float[] thresholds = player.getThreshold(pose);
        for (int i = 0; i < ConfigData.n_posture; i++) {
            if (accuracy[i] < thresholds[i] * ratio - irt) {
                return false;
            }
        }
        return true;
    }

    private void match(Player player, Pose pose) {
        Utils.log($"player {player.index()} matched {pose}");
        player.setMatchedPose(pose);
        foreach (UnityAction<int> listener in matched_listeners.ToArray()) {
            listener(player.index());
        }
        if (pm.getPlayers().All(p => p.getMatchedPose() != Pose.None)) {
            foreach (UnityAction listener in all_matched_finished_listeners.ToArray()) {
                listener();
            }
        }
    }

    /// <summary>
    /// debug_gap = the pose's accuracies - its thresholds; debug_thres = its thresholds.
    /// </summary>
    public void debugAccuracyGap(Player player, Pose pose) {
        debug_thres = new CSharpExpansion.NumList<float>(player.getThreshold(pose));
        debug_gap = new CSharpExpansion.NumList<float>(player.getAccuracy(pose)) - debug_thres;
    }

    /// <summary>
    /// Raised with the player's index when a player matches.
    /// </summary>
    public void addOnMatchedListener(UnityAction<int> listener) {
        matched_listeners.Add(listener);
    }

    /// <summary>
    /// Raised when a match leaves every player matched.
    /// </summary>
    public void addOnAllMatchedFinishedListener(UnityAction listener) {
        all_matched_finished_listeners.Add(listener);
    }

    /// <summary>
    /// Raised when a recording stops.
    /// </summary>
    public void addOnMatchEndedFinishedListener(UnityAction listener) {
        match_ended_finished_listeners.Add(listener);
    }

    /// <summary>
    /// Drops the listeners the games added, onAllResourcesLoaded's included.
    /// </summary>
    public void resetListener() {
        matched_listeners.Clear();
        all_matched_finished_listeners.Clear();
        match_ended_finished_listeners.Clear();
        onAllResourcesLoaded.RemoveAllListeners();
    }

    public void checkListenerNumber() {
        Utils.log($"matched: {matched_listeners.Count}, all matched finished: {all_matched_finished_listeners.Count}, match ended finished: {match_ended_finished_listeners.Count}");
    }
}
