/*
 * Builds reference statistics for comparing poses. Start launches two loads: the joints to compare
 * for each pose, and the standard recordings for every label. The completion handlers share the
 * flags is_multi_posture_loaded and is_comparing_parts_loaded, so whichever load finishes second
 * raises onAllResourcesLoaded. That event runs the parameterless defineAsymptomatic, which, for
 * every pose except Pose.None, scores the standard recordings against recordings of Pose.None and
 * against recordings of the pose itself. The per-frame joint-angle scores from getAccuracy become
 * means and standard deviations, which are saved through asymptomatic.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ExpertMeeting : MonoBehaviour {

    /// <summary>
    /// Raised by loadMultiPostures only after every label's postures have loaded, unlike mp's
    /// event, which is raised for each pose.
    /// </summary>
    private UnityEvent onMultiPostureLoaded = new UnityEvent();
    private UnityEvent onAllResourcesLoaded = new UnityEvent();
    private MultiPosture mp;
    private MovementDatas md;
    private Asymptomatic asymptomatic;
    private List<PoseLabel> labels;
    private List<Pose> poses;
    /// <summary>
    /// Each flag is set by its own load's handler and read by the other handler, so
    /// onAllResourcesLoaded is raised by whichever handler runs second.
    /// </summary>
    private bool is_multi_posture_loaded;
    private bool is_comparing_parts_loaded;

    //  Start is called before the first frame update
    void Start() {
        mp = new MultiPosture();
        md = new MovementDatas();
        asymptomatic = new Asymptomatic();

        // All listeners are attached before either load starts, so no completion event is raised
        // before its handler exists.
        mp.onMultiPostureLoaded.AddListener((Pose pose_type) => {
            Utils.log($"Pose {pose_type} 多比對標準載入完成");
        });

        onMultiPostureLoaded.AddListener(() => {
            is_multi_posture_loaded = true;
            Utils.log($"各動作之多比對標準載入完成");
            if (is_comparing_parts_loaded){
                Utils.log($"所需資源皆載入完成");
                onAllResourcesLoaded.Invoke();
            }
        });

        md.onComparingPartsLoadedEvent().AddListener(() => {
            Utils.log($"比對關節載入完成");
            is_comparing_parts_loaded = true;
            if (is_multi_posture_loaded){
                Utils.log($"所需資源皆載入完成");
                onAllResourcesLoaded.Invoke();
            }
        });

        onAllResourcesLoaded.AddListener(() => {
            defineAsymptomatic();
        });

        // Not awaited: Start goes on to build the lists and start the posture load while the joint
        // load runs.
        loadComparingParts();

        labels = new List<PoseLabel>();
        poses = new List<Pose>();
        foreach (PoseLabel label in Linker.ienumLabels()) {
            labels.Add(label);
        }
        foreach (Pose pose in Linker.ienumPoses()){
            // Pose.None is left out of poses because it serves as the base pose that every other
            // pose is compared against.
            if (pose != Pose.None){
                poses.Add(pose);
            }
        }
        Utils.log($"Labels: {Utils.listToString(labels)}");
        Utils.log($"Poses: {Utils.listToString(poses)}");
        loadMultiPostures(labels);
    }
    

    // Saves once every pose's statistics are defined.
    private async void defineAsymptomatic() {
        // Poses are defined one at a time, and save runs only after the last one has written its
        // values.
        foreach (Pose compare_pose in poses) {
            await defineAsymptomatic(Pose.None, compare_pose);
        }
        asymptomatic.save();
    }


    public async Task loadComparingParts() {
        await md.loadMovementDatas();
    }


    public async Task loadMultiPostures(List<PoseLabel> labels) {
        Utils.log($"{Utils.listToString(labels)}");
        // Labels load one after another, so onMultiPostureLoaded is raised only once every label
        // has finished.
        foreach (PoseLabel label in labels) {
            await loadMultiPosture(label);
        }
        onMultiPostureLoaded.Invoke();
    }


    public async Task loadMultiPosture(PoseLabel label) {
        Utils.log($"(label: {label})");
        foreach (Pose pose in Linker.labelToPoses(label)) {
            Utils.log($"loading {pose}");
            await mp.loadMultiPosture(pose);
        }
        Utils.log($"Label: {label} 單個 PoseLabel 動作比對標準載入完成.");
    }


    /// <summary>
    /// 定義 base_pose 與 compare_pose 比對後的準確值的
    /// 平均值與標準差
    /// </summary>
    public async Task defineAsymptomatic(Pose base_pose, Pose compare_pose) {
        List<HumanBodyBones> comparing_parts = md.getCompareParts(compare_pose);
        // A null list means MovementDatas has no joint set for this pose; the pose is skipped and
        // nothing is written for it.
        if (comparing_parts == null) {
            Utils.error($"No {compare_pose} in MovementDatas.");
            return;
        }

        /* 比對標準動作 */
        List<List<Posture>> standard_postures_list = mp.getMultiPostures(compare_pose);
        int n_standard = standard_postures_list.Count;

        /* 與道具 0 比對 */
        string root = "";
        // These recordings are fetched through the static loader, not taken from mp, and each
        // inner list is one recording of base_pose.
        List<List<Posture>> none_postures_list = await MultiPosture.loadMultiPosture(root, base_pose);
        int n_none_postures = none_postures_list.Count;
        CSharpExpansion.NumList<double> accuracy = new CSharpExpansion.NumList<double>(null);
        List<List<Posture>> sub_postures_list = await MultiPosture.loadMultiPosture(root, compare_pose);
        int n_sub_postures = sub_postures_list.Count;
        CSharpExpansion.NumList<double> sub_accuracy = new CSharpExpansion.NumList<double>(null);
        // Every standard recording is scored against every base recording (into accuracy) and
        // every recording of the same pose (into sub_accuracy); each pair can append several
        // values, as computeAccuracy shows.
        for (int i = 0; i < n_standard; i++) {
            List<Posture> standard_postures = standard_postures_list[i];
            
            /* 比一次 */
            for (int j = 0; j < n_none_postures; j++) {
                List<Posture> none_postures = none_postures_list[j];

                computeAccuracy(standard_postures, none_postures, comparing_parts, ref accuracy);
            }
            
            /* 比自己 */
            for (int j = 0; j < n_sub_postures; j++) {
                List<Posture> sub_postures = sub_postures_list[j];

                computeAccuracy(standard_postures, sub_postures, comparing_parts, ref sub_accuracy);
            }
        }

        // The base-pose comparison goes to defineAsymptomatic and the self comparison to define,
        // each as mean and standard deviation computed with the argument 4.
        asymptomatic.defineAsymptomatic(compare_pose, accuracy.Mean(4), accuracy.Std(4));
        asymptomatic.define(compare_pose, sub_accuracy.Mean(4), sub_accuracy.Std(4));
    }


    /// <summary>
    /// For each compare posture k, scores it against the first ConfigData.n_posture base postures
    /// and keeps only the best one, storing its score in key_accuracy at that base index, so a
    /// later frame matching the same base posture overwrites it. From k = n_posture - 1 on, each
    /// frame appends the mean of key_accuracy to accuracy, which accumulates across calls through
    /// ref. If n_posture were 3 and compare_postures held 5 entries, frames 2, 3 and 4 would add
    /// three values. base_postures needs at least n_posture entries.
    /// </summary>
    private void computeAccuracy(List<Posture> base_postures, List<Posture> compare_postures, List<HumanBodyBones> comparing_parts, ref CSharpExpansion.NumList<double> accuracy) {
        int n_compare = compare_postures.Count;
        CSharpExpansion.NumList<double> key_accuracy = 
            new CSharpExpansion.NumList<double>(ConfigData.n_posture);
        for (int k = 0; k < n_compare; k++) {
            Posture compare_posture = compare_postures[k];
            CSharpExpansion.NumList<double> posture_accuracy = 
                new CSharpExpansion.NumList<double>(ConfigData.n_posture);
            for (int l = 0; l < ConfigData.n_posture; l++) {
                double acc = getAccuracy(compare_posture, base_postures[l], comparing_parts);
                posture_accuracy.Add(acc);
            }
            // Item1 is the index of the highest score and Item2 is that score.
            var index_max = posture_accuracy.GetMaxValueIndex();
            key_accuracy[index_max.Item1] = index_max.Item2;
            if (k >= ConfigData.n_posture - 1) {
                accuracy.Add(key_accuracy.Mean(4));
            }
        }
    }


    /// <summary>
    /// 比對兩個不同時刻的姿勢
    /// </summary>
    /// <remarks>
    /// 經由一致化後, 所有值都會落在 0 ~ 1 之間, 其值越高表示兩個姿勢的
    /// 相同程度越高
    /// </remarks>
    /// <param name="posture"></param>
    /// <param name="standard_posture"></param>
    /// <param name="comparing_parts"></param>
    /// <returns></returns>
    public double getAccuracy(Posture posture, Posture standard_posture, List<HumanBodyBones> comparing_parts) {
        // Each comparing part is paired with the next one in the list, and the direction from one
        // to the next is compared between the two postures by angle. Angles are capped at 90,
        // scaled to 0..1, summed, divided by the full part count and subtracted from 1. For
        // example, angles of 45 and 120 give 0.5 + 1 = 1.5, which is 0.75 after dividing by 2, so
        // the method returns 0.25. A pair with a joint missing from either posture adds nothing to
        // the sum but still counts in the divisor.
        var n_comparing_parts = comparing_parts.Count;
        HumanBodyBones now_part; // 標準動作中的當前關節點
        Vector3 standard_now_point; // 標準動作中的當前關節點的位置
        Vector3 now_point; // 輸入動作中的的當前關節點位置
        Vector3 next_point; // 輸入動作中的的下一個關節點位置
        Vector3 standard_next_point; // 標準動作中的下一個關節點位置
        double acc; // 單個部位的正確度
        double accuracy = 0d;
        for (int i = 0; i < n_comparing_parts; i++) {
            now_part = comparing_parts[i];
            if (posture.contain(now_part)) {
                now_point = posture.getBonePosition(now_part);
                if (standard_posture.contain(now_part)) {
                    standard_now_point = standard_posture.getBonePosition(now_part);
                    // The last part wraps around and measures toward comparing_parts[0].
                    if (i+1 >= n_comparing_parts) {
                        now_part = comparing_parts[0];
                    } else {
                        now_part = comparing_parts[i+1];
                    }
                    if (posture.contain(now_part)) {
                        next_point = posture.getBonePosition(now_part);
                        if (standard_posture.contain(now_part)) {
                            standard_next_point = standard_posture.getBonePosition(now_part);
                            
                            /* 計算兩個關節的角度 */
                            Vector3 u = (next_point - now_point).normalized;
                            Vector3 v = (standard_next_point - standard_now_point).normalized;
                            acc = Vector3.Angle(u, v);
                            
                            // Capping makes any deviation of 90 degrees or more, including
                            // opposite directions, count as fully wrong.
                            if (acc > 90) {
                                acc = 90;
                            }
                            accuracy += acc / 90;
                        }
                    }
                }
            }
        }
        accuracy /= n_comparing_parts;
        return 1-accuracy;
    }
}
