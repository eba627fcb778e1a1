/*
 * One round of key-value editors inside KvsPanel. setGameType clears the round and picks Single or
 * Choice editors; setRoundKvs then builds one editor per key index, and the add button appends
 * empty ones. getRoundKvs reads the editors in child order and destroys them. Each add or remove
 * resizes kvs_container, this round panel and the outer round container, so the nested layouts
 * grow together; removing the whole round goes through KvsPanel's static event with this object's
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class RoundKvsPanel : ModeGamePanel
{
    public Button add_kvs_btn;
    public GameObject kvs_container;
    public GameObject single_kvs_prefab;
    public GameObject choice_kvs_prefab;
    public GameObject round_kvs_panel;
    /// <summary>
    /// Assigned by KvsPanel after each round panel is made, so it can be resized along with this
    /// round.
    /// </summary>
    public GameObject round_kvs_container;

    public Button remove_round_kvs_btn;
    private GameType game_type;

    // Start is called before the first frame update
    void Start()
    {
        add_kvs_btn.onClick.AddListener(delegate ()
        {
            //关键帧名称
            String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            if(game_type == GameType.Single)
            {

                // The three extra containers are resized from the inside out after the editor is
                // added.
                GameObject kvs = addItem(kvs_container, single_kvs_prefab, ConfigData.kvs_spacing_y, config_name, kvs_container, round_kvs_panel, round_kvs_container);
                SingleKvsEditor single_kvs_editor = kvs.GetComponent<SingleKvsEditor>();
                single_kvs_editor.setRemoveBtnDelegate(handleKVSRemoveBtnClicked);
                single_kvs_editor.initSingleKvsEditor("");
            }
            else if(game_type == GameType.Choice)
            {
                GameObject kvs = addItem(kvs_container, choice_kvs_prefab, ConfigData.kvs_spacing_y, config_name, kvs_container, round_kvs_panel, round_kvs_container);
                ChoiceKvsEditor choice_kvs_editor = kvs.GetComponent<ChoiceKvsEditor>();
                choice_kvs_editor.setRemoveBtnDelegate(handleKVSRemoveBtnClicked);
                choice_kvs_editor.initChoiceKvsEditor("", "", "");
            }
        });

        kvs_container.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.kvs_spacing_y;

        remove_round_kvs_btn.onClick.AddListener(delegate () {
            // KvsPanel finds and destroys this round by its GameObject name.
            KvsPanel.onRoundKVSRemoveBtnClicked.Invoke(gameObject.name);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setGameType(GameType game_type)
    {
        // Clears existing editors, so switching type never mixes Single and Choice editors.
        removeChildren(kvs_container);
        this.game_type = game_type;
        // Only Choice rounds can be removed on their own.
        remove_round_kvs_btn.gameObject.SetActive(game_type == GameType.Choice);
    }

    public void setRoundKvs(List<string> keys, List<int> key_indexs, List<Options> values, List<string> sprite_values, List<int> sprite_value_indexs)
    {
        int key_size = key_indexs.Count;

        if(game_type == GameType.Single)
        {
            for (int i = 0; i < key_size; i++)
            {
                // The index keeps the names of editors made in the same clock tick apart.
                String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + i;
                GameObject kvs = addItem(kvs_container, single_kvs_prefab, ConfigData.kvs_spacing_y, config_name, kvs_container, round_kvs_panel, round_kvs_container);
                SingleKvsEditor single_kvs_editor = kvs.GetComponent<SingleKvsEditor>();
                single_kvs_editor.setRemoveBtnDelegate(handleKVSRemoveBtnClicked);
                // Options come from KvsPanel.label_array, so KvsPanel.Awake must have run first.
                single_kvs_editor.initDropdownOptions(single_kvs_editor.dropdown, KvsPanel.label_array);
                // values is read at the same position i as key_indexs, so it needs at least as
                // many entries.
                single_kvs_editor.dropdown.value = (int)values[i].left;
                // key_indexs maps each editor to an entry of the shared keys list.
                int key_index = key_indexs[i];
                single_kvs_editor.initSingleKvsEditor(keys[key_index]);
            }
        }
        else if(game_type == GameType.Choice)
        {
            for (int i = 0; i < key_size; i++)
            {
                String config_name = DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + i;
                GameObject kvs = addItem(kvs_container, choice_kvs_prefab, ConfigData.kvs_spacing_y, config_name, kvs_container, round_kvs_panel, round_kvs_container);
                ChoiceKvsEditor choice_kvs_editor = kvs.GetComponent<ChoiceKvsEditor>();
                choice_kvs_editor.setRemoveBtnDelegate(handleKVSRemoveBtnClicked);
                int key_index = key_indexs[i];
                // Sprite indexes come in pairs per key: for i = 1, left is at 2 and right at 3.
                int value_index_left = sprite_value_indexs[2 * i];
                int value_index_right = sprite_value_indexs[2 * i + 1];
                choice_kvs_editor.initChoiceKvsEditor(keys[key_index], sprite_values[value_index_left], sprite_values[value_index_right]);
            }
        }
        
    }

    public Tuple<List<string>, List<Options>, List<string>> getRoundKvs()
    {
        List<string> kvs_paths = new List<string>();
        List<Options> game_opts = new List<Options>();
        List<string> kvs_paths_extra = new List<string>();

        int kvs_num = kvs_container.transform.childCount;

        if(game_type == GameType.Single)
        {
            for (int i = 0; i < kvs_num; i++)
            {
                SingleKvsEditor single_kvs_editor = kvs_container.transform.GetChild(i).GetComponent<SingleKvsEditor>();
                kvs_paths.Add(single_kvs_editor.getSingleKvsPath());

                // The dropdown's option index is cast straight to PoseLabel; right is always None
                // in Single mode.
                PoseLabel label_left = (PoseLabel)single_kvs_editor.dropdown.value;

                Options opt = new Options
                {
                    left = label_left,
                    right = PoseLabel.None,
                };
                game_opts.Add(opt);
            }
        }
        else if(game_type == GameType.Choice)
        { 
            for (int i = 0; i < kvs_num; i++)
            {
                ChoiceKvsEditor choice_kvs_editor = kvs_container.transform.GetChild(i).GetComponent<ChoiceKvsEditor>();
                List<string> paths = choice_kvs_editor.getChoiceKvsPaths();

                // paths[0] is the key path and paths[1], paths[2] the two choices, so extras get
                // two entries per editor in the same pair order setRoundKvs reads.
                kvs_paths.Add(paths[0]);
                kvs_paths_extra.Add(paths[1]);
                kvs_paths_extra.Add(paths[2]);
            }
        }

        // Editors are destroyed after reading, so the round must be filled again before another
        // read.
        removeChildren(kvs_container);
        return new Tuple<List<string>, List<Options>, List<string>>(kvs_paths, game_opts, kvs_paths_extra);
    }

    private void handleKVSRemoveBtnClicked(string config_name)
    {
        // kvs_container appears both as parent and in the resize list, so it is measured after the
        // removal like the outer two.
        removeItem(kvs_container, config_name, ConfigData.kvs_spacing_y, kvs_container, round_kvs_panel, round_kvs_container);
    }
}
