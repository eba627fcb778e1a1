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
            var temp = kvs_panel.getKvs();
            // Single
            if(recorder.game_type == GameType.Single) {
                for(int i = 0; i < temp.Item1.Count; i++) {
                    for(int j = 0; j < temp.Item1[i].Count; j++) {
                        Utils.log($"key {j}: {temp.Item1[i][j]}");
                    }
                }
                for (int i = 0; i < temp.Item2.Count; i++) {
                    Utils.log($"value : {temp.Item2[i]}");
                }
            } else if(recorder.game_type == GameType.Choice) {
                int n_round = temp.Item1.Count;
                Utils.log($"n_round: {n_round}");
                for (int i = 0; i < temp.Item1.Count; i++) {
                    for (int j = 0; j < temp.Item1[i].Count; j++) {
                        Utils.log($"Round {i}, key {j}: {temp.Item1[i][j]}");
                    }
                }
                for (int i = 0; i < temp.Item2.Count; i++) {
                    Utils.log($"Round {i}, value : {temp.Item2[i]}");
                }
                for (int i = 0; i < temp.Item3.Count; i++) {
                    for (int j = 0; j < temp.Item3[i].Count; j++) {
                        Utils.log($"Round {i}, sprite value {j}: {temp.Item3[i][j]}");
                    }
                }

            }
        }
    }
}
