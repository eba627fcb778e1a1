/*
 * Edits one round of subviews as a vertical list of rows, each row a SubviewEditor holding three
 * image paths. setRoundSubviews builds rows from a flat index list read three at a time, and
 * getRoundSubviews reads them back as a flat path list before clearing the rows. Rows are named by
 * timestamp, and that name is what remove buttons pass back to find the row to delete. The panel's
 * own remove button defers to SubviewPanel through a static event that carries this panel's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoundSubviewPanel : ModeGamePanel
{
    public Button add_row_subview_btn;
    public GameObject row_subview_container;
    public GameObject row_subview_prefab;
    public GameObject round_subview_panel;  // 执行 RemoveItem 时，需要该参数
    public GameObject round_subview_container;
    public Button remove_round_subview_btn;

    // Start is called before the first frame update
    void Start()
    {
        // A new row starts with three empty paths and is wired to the same removal handler as
        // loaded rows.
        add_row_subview_btn.onClick.AddListener(() =>
        {
            string config_name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
            GameObject go = addItem(row_subview_container, row_subview_prefab, ConfigData.subview_spacing_y, config_name,
                    row_subview_container, round_subview_panel, round_subview_container);

            SubviewEditor editor = go.GetComponent<SubviewEditor>();
            editor.setRemoveBtnDelegate(new ModGameEditor.RemoveBtnDelegate(handleSubviewRemoveBtnClicked));
            editor.initSubviewEditor("", "", "");
        });

        remove_round_subview_btn.onClick.AddListener(() =>
        {
            SubviewPanel.onRoundSubviewRemoveBtnClicked.Invoke(this.gameObject.name);
        });

        row_subview_container.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.subview_spacing_y;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // 为 panel 设置 round subview
    public void setRoundSubviews(List<int> subview_indexs, List<string> paths)
    {
        // Indexes are taken three per row, so a count that isn't a multiple of three drops the
        // remainder: seven indexes give two rows.
        int n_round = subview_indexs.Count / 3;
        int index;
        for (int i_round = 0; i_round < n_round; i_round++)
        {
            string config_name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + i_round;
            GameObject go = addItem(row_subview_container, row_subview_prefab, ConfigData.subview_spacing_y, config_name,
                    row_subview_container, round_subview_panel, round_subview_container);

            SubviewEditor editor = go.GetComponent<SubviewEditor>();
            editor.setRemoveBtnDelegate(new ModGameEditor.RemoveBtnDelegate(handleSubviewRemoveBtnClicked));
            string[] strs = new string[3];
            for (int i_row = 3 * i_round; i_row <= 3 * i_round + 2; i_row++)
            {
                // Each entry is an index into paths, not a path: indexes [4,0,2] fill the row with
                // paths[4], paths[0] and paths[2].
                index = subview_indexs[i_row];
                int j = i_row - 3 * i_round;
                strs[j] = paths[index];
            }
            editor.initSubviewEditor(strs[0], strs[1], strs[2]);
        }
    }

    // 返回 panel 的 RoundSubview
    public List<string> getRoundSubviews()
    {
        // 得到当前 panel 的 subview path 数组
        List<string> cur_paths = new List<string>();
        int cur_n_row = row_subview_container.transform.childCount;
        for (int i_row = 0; i_row < cur_n_row; i_row++)
        {
            List<string> path_regions = row_subview_container.transform.GetChild(i_row).GetComponent<SubviewEditor>().getRowSubviewPaths();
            for (int j = 0; j < path_regions.Count; j++)
            {
                cur_paths.Add(path_regions[j]);
            }
        }
        // The rows are handed to removeChildren only after every path has been read out.
        removeChildren(row_subview_container);
        return cur_paths;
    }

    private void handleSubviewRemoveBtnClicked(string config_name)
    {
        removeItem(row_subview_container, config_name, ConfigData.subview_spacing_y, row_subview_container, round_subview_panel, round_subview_container);
    }
}
