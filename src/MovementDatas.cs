/*
 * The comparing parts of every pose: an ordered chain of bones, read from
 * StreamingAssets/MovementData/comparing_parts.txt, a JSON object of pose name -> bone names.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public class MovementDatas {

    private Dictionary<Pose, MovementData> movement_datas = new Dictionary<Pose, MovementData>();
    private UnityEvent on_comparing_parts_loaded = new UnityEvent();

    public UnityEvent onComparingPartsLoadedEvent() {
        return on_comparing_parts_loaded;
    }

    /// <summary>
    /// Reads the file inside the call, then raises the loaded event.
    /// </summary>
    public Task loadMovementDatas() {
        string path = Path.Combine(Application.streamingAssetsPath, "MovementData", "comparing_parts.txt");
        var parts = JsonConvert.DeserializeObject<Dictionary<Pose, List<HumanBodyBones>>>(File.ReadAllText(path));
        movement_datas.Clear();
        foreach (KeyValuePair<Pose, List<HumanBodyBones>> pose_parts in parts) {
            movement_datas.Add(pose_parts.Key, new MovementData(pose_parts.Value));
        }
        on_comparing_parts_loaded.Invoke();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The pose's chain of bones; null when the file has none for it.
    /// </summary>
    public List<HumanBodyBones> getCompareParts(Pose pose) {
        return movement_datas.ContainsKey(pose) ? movement_datas[pose].getComparingParts() : null;
    }
}
