/*
 * Edits the key-value rounds of a mode game as a list of RoundKvsPanel children under
 * round_kvs_container. setGameType picks Single or Choice and shows the matching settings. setKvs
 * then builds round panels from loaded data, and getKvs reads every round back and destroys them,
 * so a read empties the panel. In Single mode one round panel holds all keys; in Choice mode there
 * is one panel per round, plus two dropdowns for the shared left and right labels. Round panels
 * ask to be removed through the static onRoundKVSRemoveBtnClicked event, which this panel handles
 * by child name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class KvsPanel : ModeGamePanel
{
    public Button add_round_kvs_btn;
    public GameObject round_kvs_container;

    public GameObject settings_for_single;
    public GameObject settings_for_choice;

    public Dropdown left_dropdown;
    public Dropdown right_dropdown;

    public GameObject round_kvs_panel_prefab;
  

    /// <summary>
    /// Filled in Awake from the PoseLabel enum in declaration order; RoundKvsPanel also reads it,
    /// so it must be set before any round panel fills its dropdowns.
    /// </summary>
    [HideInInspector]
	public static System.Array label_array;
    [HideInInspector]
    public static System.Array pose_array;

    /// <summary>
    /// Holds the enum's zero value until setGameType runs; the add button, setKvs and getKvs all
    /// branch on it.
    /// </summary>
    private GameType game_type;

    public static StringEvent onRoundKVSRemoveBtnClicked = new StringEvent();
    /// <summary>
    /// Kept so OnDestroy can take the same delegate off the static event; without it the event
    /// would keep calling into a destroyed panel.
    /// </summary>
    private UnityAction<string> remove_listener;

    private void Awake()
    {
        label_array = System.Enum.GetValues(typeof(PoseLabel));
        pose_array = System.Enum.GetValues(typeof(Pose));
    }

    void Start()
    {
        add_round_kvs_btn.onClick.AddListener(delegate ()
        {
            // The timestamp, down to ten-thousandths of a second, becomes the child's name, which
            // the remove event later uses to find it.
            String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // Only Choice mode adds rounds by button; in Single mode the one round comes from
            // setKvs.
            if (game_type == GameType.Choice)
            {
                // round_kvs_container is passed both as parent and as a container to resize, so
                // its height is measured again after the new child is added.
                GameObject round_kvs = addItem(round_kvs_container, round_kvs_panel_prefab, ConfigData.kvs_spacing_y, config_name, round_kvs_container);
                RoundKvsPanel round_kvs_panel = round_kvs.GetComponent<RoundKvsPanel>();
                round_kvs_panel.round_kvs_container = round_kvs_container;
                round_kvs_panel.setGameType(game_type);

                round_kvs.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.kvs_spacing_y;
            }
        });


        // A round's remove button sends its GameObject name; the child is destroyed and the
        // container resized a frame later.
        onRoundKVSRemoveBtnClicked.AddListener(remove_listener = delegate (string config_name) {
            removeItem(round_kvs_container, config_name, ConfigData.kvs_spacing_y);
        });


        round_kvs_container.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.kvs_spacing_y;


    }

    void OnDestroy()
    {
        onRoundKVSRemoveBtnClicked.RemoveListener(remove_listener);
    }

    private void initDropdowns()
    {
        // 清空Dropdown的选项
        left_dropdown.options = new List<Dropdown.OptionData>();
        right_dropdown.options = new List<Dropdown.OptionData>();

        // label_array是一个PoseLabel的数组
        for (int i = 0; i < label_array.Length; i++)
        {
            Dropdown.OptionData option = new Dropdown.OptionData(label_array.GetValue(i).ToString());
            left_dropdown.options.Add(option);
            right_dropdown.options.Add(option);
        }

        // 设置默认显示第一个选项
        left_dropdown.value = 0;
        right_dropdown.value = 0;
        // 刷新Dropdown的显示值
        left_dropdown.RefreshShownValue();
        right_dropdown.RefreshShownValue();

    }

    public void setGameType(GameType game_type, bool is_init = true)
    {
        // With is_init true the layout and dropdowns are applied again even when the type is
        // unchanged; otherwise only a real change does anything.
        if (is_init || this.game_type != game_type)
        {
            this.game_type = game_type;
            if (game_type == GameType.Choice)
            {
                settings_for_single.SetActive(false);
                settings_for_choice.SetActive(true);
                // Rebuilding the options also resets both dropdowns to the first label.
                initDropdowns();
            }
            else
            {
                settings_for_single.SetActive(true);
                settings_for_choice.SetActive(false);
            }
        }
    }

    public void setKvs(List<string> keys, List<List<int>> key_indexs, List<Options> values, List<string> sprite_values, List<List<int>> sprite_value_indexs)
    {
        int n_round = key_indexs.Count;
        if(game_type == GameType.Single)
        {
            String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            GameObject round_kvs = addItem(round_kvs_container, round_kvs_panel_prefab, ConfigData.kvs_spacing_y, config_name, round_kvs_container);
            RoundKvsPanel round_kvs_panel = round_kvs.GetComponent<RoundKvsPanel>();
            round_kvs_panel.round_kvs_container = round_kvs_container;
            round_kvs_panel.setGameType(game_type);
            List<int> key_indexs_single = new List<int>();
            // Only the first index of each round is kept: key_indexs [[3],[5]] becomes [3, 5].
            for (int j = 0; j < key_indexs.Count; j++)
            {
                key_indexs_single.Add(key_indexs[j][0]);
            }
            // A single Options is repeated once per key, so two keys with one value give two
            // copies of it.
            if (values.Count == 1)
            {
                List<Options> new_values = new List<Options>();
                for (int j = 0; j < key_indexs_single.Count; j++)
                {
                    new_values.Add(values[0]);
                }
                values = new_values;
            }
            round_kvs_panel.setRoundKvs(keys, key_indexs_single, values, null, null);
            round_kvs.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.kvs_spacing_y;
        }
        else if(game_type == GameType.Choice)
        {
            if(values.Count > 0)
            {
                // The label's integer value is used as the option index, which matches its place
                // in label_array when PoseLabel counts up from zero.
                left_dropdown.value = (int)values[0].left;
                right_dropdown.value = (int)values[0].right;
                left_dropdown.RefreshShownValue();
                right_dropdown.RefreshShownValue();
            }
                

            // With no sprite indexes no round panels are made, though the dropdowns above are
            // already set.
            if (sprite_value_indexs.Count <= 0)
                return;

            for (int i = 0; i < n_round; i++)
            {
                // The loop index keeps names made in the same clock tick apart.
                String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + i;
                GameObject round_kvs = addItem(round_kvs_container, round_kvs_panel_prefab, ConfigData.kvs_spacing_y, config_name, round_kvs_container);
                RoundKvsPanel round_kvs_panel = round_kvs.GetComponent<RoundKvsPanel>();
                round_kvs_panel.round_kvs_container = round_kvs_container;
                round_kvs_panel.setGameType(game_type);
                // Each round gets its own key and sprite index lists, while the whole keys, values
                // and sprite_values lists are shared by all rounds.
                round_kvs_panel.setRoundKvs(keys, key_indexs[i], values, sprite_values, sprite_value_indexs[i]);
                round_kvs.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.kvs_spacing_y;
            }
        }
    }

    // 返回当前所有配置
    public Tuple<List<List<string>>, List<Options>,List<List<string>>> getKvs()
    {
        List<List<string>> kvs_paths = new List<List<string>>();
        List<Options> game_opts = new List<Options>();
        List<List<string>> kvs_paths_extra = new List<List<string>>();

        if (game_type == GameType.Single)
        {
            // Only the first RoundKvsPanel found under the container is read, matching the single
            // round setKvs builds.
            Tuple<List<string>, List<Options>, List<string>> round_kvs = round_kvs_container.transform.GetComponentInChildren<RoundKvsPanel>().getRoundKvs();

            List<List<string>> kvs_paths_new = new List<List<string>>();
            // Each path is wrapped in a one-element list so the result has the same nested shape
            // as in Choice mode.
            for (int i = 0; i < round_kvs.Item1.Count; i++)
            {
                List<string> temp = new List<string>();
                temp.Add(round_kvs.Item1[i]);
                kvs_paths_new.Add(temp);
            }

            kvs_paths = kvs_paths_new;
            game_opts = round_kvs.Item2;
        }
        else if (game_type == GameType.Choice)
        {
            // Choice mode yields one Options for all rounds, looked up by the dropdown positions
            // in label_array.
            game_opts.Add(new Options
            {
                left = (PoseLabel)label_array.GetValue(left_dropdown.value),
                right = (PoseLabel)label_array.GetValue(right_dropdown.value),
            });
            RoundKvsPanel[] round_kvs_panels = round_kvs_container.transform.GetComponentsInChildren<RoundKvsPanel>();
            Debug.Log("n_round: " + round_kvs_panels.Length);
            // Rounds are read in child order, so kvs_paths[i] and kvs_paths_extra[i] belong to the
            // same round.
            foreach (RoundKvsPanel round_kvs_panel in round_kvs_panels)
            {
                Tuple<List<string>, List<Options>, List<string>> round_kvs = round_kvs_panel.getRoundKvs();
                kvs_paths.Add(round_kvs.Item1);
                kvs_paths_extra.Add(round_kvs.Item3);
            }

        }
        // Every round panel is destroyed after reading, so the panel must be filled again by
        // setKvs or the add button before it is read again.
        removeChildren(round_kvs_container);

        return new Tuple<List<List<string>>, List<Options>, List<List<string>>>(kvs_paths, game_opts, kvs_paths_extra);
    }

}
