/*
 * Loads a recorded game configuration by name into a KvsPanel and, when B is pressed, logs the
 * keys, values and sprite values the panel returns.
 */
using UnityEngine;
public class TestRoundKVSPanel : MonoBehaviour {

    public string testConfigName = "202106240947088614";
    
    public KvsPanel kvs_panel;

    public RoundKvsPanel round_kvs_panel;

    GameConfigRecorder recorder;

    // Start is called before the first frame update
    void Start() {
        recorder = GameConfigRecorder.load(testConfigName);
        kvs_panel.setGameType(recorder.game_type, true);
        kvs_panel.setKvs(recorder.keys, recorder.key_indexs, recorder.values, recorder.sprite_values, recorder.sprite_value_indexs);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.B)) {
            // Item1 holds per-round key lists and Item2 holds values; for Choice, Item3 holds
            // per-round sprite value lists. Game types other than Single and Choice log nothing.
            var kvs = kvs_panel.getKvs();
            // Single
            if(recorder.game_type == GameType.Single) {
                for(int i = 0; i < kvs.Item1.Count; i++) {
                    for(int j = 0; j < kvs.Item1[i].Count; j++) {
                        Utils.log($"key {j}: {kvs.Item1[i][j]}");
                    }
                }
                // For Single, the values are logged without a round index.
                for (int i = 0; i < kvs.Item2.Count; i++) {
                    Utils.log($"value : {kvs.Item2[i]}");
                }
            } else if(recorder.game_type == GameType.Choice) {
                // Item1 has one entry per round, so its count is the number of rounds logged.
                int n_round = kvs.Item1.Count;
                Utils.log($"n_round: {n_round}");
                for (int i = 0; i < kvs.Item1.Count; i++) {
                    for (int j = 0; j < kvs.Item1[i].Count; j++) {
                        Utils.log($"Round {i}, key {j}: {kvs.Item1[i][j]}");
                    }
                }
                for (int i = 0; i < kvs.Item2.Count; i++) {
                    Utils.log($"Round {i}, value : {kvs.Item2[i]}");
                }
                for (int i = 0; i < kvs.Item3.Count; i++) {
                    for (int j = 0; j < kvs.Item3[i].Count; j++) {
                        Utils.log($"Round {i}, sprite value {j}: {kvs.Item3[i][j]}");
                    }
                }

            }
        }
    }
}
