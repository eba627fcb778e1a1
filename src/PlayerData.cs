/*
 * Keeps one player's game stage and posture thresholds and mirrors them to a JSON text file.
 * Constructing with an id builds the file path from the configured area, school and class codes,
 * then loads at once. An existing file overwrites the fields; otherwise defaults come from
 * ConfigData and the pose list from Linker. Setters change only memory until save rewrites the
 * whole file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Utils;

/**
 * 玩家数据模型类。可用于实现BS通讯。
*/
public class PlayerData {
    /**
     * 玩家编号，用于查找各种数据，校验数据。
    */
    public string id;
    /** 游戏阶段轨迹，用于OnEnable的时候绘制之前所到达的Poses */
    public GameStage game_stage;

    /**
     * 当前具体姿势方向，以及对应相应检查项目。包括：
     * <list type="bullet">
     * <item><description>base_long_dist</description></item>
     * <item><description>base_short_dist</description></item>
     * <item><description>expand_dist</description></item>
     * <item><description>arm_long_dist</description></item>
     * <item><description>arm_direction</description></item>
     * </list>
    */
    public Dictionary<Pose, float[]> thresholds;

    /// <summary>
    /// yz_threshold is derived from y and z only when defaults are built; setXYZThresholds leaves
    /// it unchanged.
    /// </summary>
    public float x_threshold, y_threshold, z_threshold, yz_threshold;

    /// <summary>
    /// Private, so JsonConvert does not write it. Only the id constructor sets it, and the
    /// parameterless constructor leaves it null.
    /// </summary>
    private string path;

    public PlayerData(){}

    public PlayerData(string id) {
        Utils.log(string.Format("id: {0}", id));
        this.id = id;
        // Gives a path of the form StreamingAssets/PlayerData/area/school/class/id.txt, so the
        // ConfigData codes must be set before construction.
        this.path = Path.Combine(new string[] {
            Application.streamingAssetsPath, "PlayerData",
            ConfigData.area_code, ConfigData.school_code, ConfigData.class_code,
            string.Format("{0}.txt", id)
        });
        loadPlayerData();
    }

    // 尝试读取玩家数据
    public void loadPlayerData() {
        string json;
        PlayerData pd;
        if (File.Exists(path)) {
            log("load player data from: " + path);

            StreamReader read_steam = new StreamReader(path);
            json = read_steam.ReadToEnd().Trim();
            read_steam.Close();

            // Deserialization uses the parameterless constructor, so it does not trigger another
            // load; the fields are then copied, and id keeps the constructor's value.
            pd = JsonConvert.DeserializeObject<PlayerData>(json);

            this.game_stage = pd.game_stage;
            this.thresholds = pd.thresholds;
            this.x_threshold = pd.x_threshold;
            this.y_threshold = pd.y_threshold;
            this.z_threshold = pd.z_threshold;
            this.yz_threshold = pd.yz_threshold;
        } else {
            log("init player data");
            this.game_stage = GameStage.Story;
            this.thresholds = new Dictionary<Pose, float[]>();
            this.x_threshold = ConfigData.init_x_threshold;
            this.y_threshold = ConfigData.init_y_threshold;
            this.z_threshold = ConfigData.init_z_threshold;
            // For example, y 0.4 and z 0.3 give sqrt(0.2² + 0.3²) = sqrt(0.13) ≈ 0.3606.
            this.yz_threshold = Mathf.Sqrt(Mathf.Pow(y_threshold / 2, 2) + Mathf.Pow(z_threshold, 2));
            // Each pose gets its own array of n_posture entries, all set to init_threshold.
            foreach(Pose pose in Linker.ienumPoses()) {
                float[] thres = new float[ConfigData.n_posture];
                for (var i = 0; i < ConfigData.n_posture; i++) {
                    thres[i] = ConfigData.init_threshold;
                }
                thresholds.Add(pose, thres);
            }
        }
    }

    public void setGameStage(GameStage game_stage) {
        this.game_stage = game_stage;
    }

    /// <summary>
    /// Stores the caller's array itself, so later changes the caller makes to that array also
    /// change this data.
    /// </summary>
    public void setThresholds(Pose pose, float[] thres) {
        if (thresholds.ContainsKey(pose)) {
            thresholds[pose] = thres;
        } else {
            thresholds.Add(pose, thres);
        }
    }
    // Setter
    public void setThreshold(Pose pose, int index, float thres) {
        if (thresholds.ContainsKey(pose)) {
            // An index outside the pose's array throws; an unknown pose is only logged.
            thresholds[pose][index] = thres;
        } else {
            error(string.Format(
                "pose: {0}, index: {1}, thres: {2:F8}",
                pose, index, thres
            ));
        }
    }
    // Getter
    public float[] readThreshold(Pose pose) {
        if (thresholds.ContainsKey(pose)) {
            return thresholds[pose];
        }
        // For an unknown pose, returns a fresh all-zero array that is not stored.
        return new float[ConfigData.n_posture];
    }

    /// <summary>
    /// -1 means "leave unchanged", so -1 itself can never be set as a threshold.
    /// </summary>
    public void setXYZThresholds(float x = -1f, float y = -1f, float z = -1f) {
        if (x != -1) {
            this.x_threshold = x;
        }
        if (y != -1) {
            this.y_threshold = y;
        }
        if (z != -1) {
            this.z_threshold = z;
        }
    }

    public float getThresholdX() {
        return x_threshold;
    }

    public float getThresholdY() {
        return y_threshold;
    }

    public float getThresholdZ() {
        return z_threshold;
    }

    public float getThresholdYZ() {
        return yz_threshold;
    }

    public void save() {
        // 依据当前场景保存下次进入时的场景阶段
        switch(SceneManager.GetActiveScene().name) {
            case Linker.game_place_scene_name:
                this.game_stage = GameStage.Test;
                break;
            default:
                this.game_stage = GameStage.Test;
                break;
        }

        string json = JsonConvert.SerializeObject(this);
        // CreateText overwrites any existing file and throws if the class folder does not exist.
        StreamWriter sw = new FileInfo(path).CreateText();
        sw.WriteLine(json);
        sw.Close();
        sw.Dispose();
    }
}
