/*
 * Holds the round subview panels for a game, one RoundSubviewPanel per round, and shows them only
 * when the scene type isn't Motionless. setSubviews builds a panel per inner index list, and
 * getSubviews collects each panel's flat path list in hierarchy order and then clears the
 * container. Removal reaches this panel through the static onRoundSubviewRemoveBtnClicked event,
 * which carries the round panel's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubviewPanel : ModeGamePanel
{
    // 除 none 类型外的子类面板
    public GameObject subview_section;
    public Button add_round_subview_btn;
    public GameObject round_subview_container;
    public GameObject round_subview_panel_prefab;

    public static StringEvent onRoundSubviewRemoveBtnClicked = new StringEvent();

    private SceneType scene_type;
    /// <summary>
    /// Kept so OnDestroy removes exactly the listener Start added to the static event.
    /// </summary>
    private UnityEngine.Events.UnityAction<string> remove_listener;

    // Start is called before the first frame update
    void Start()
    {
        add_round_subview_btn.onClick.AddListener(() =>
        {
            string config_name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
            GameObject go = addItem(round_subview_container, round_subview_panel_prefab, ConfigData.subview_spacing_y, config_name, round_subview_container);
            // Each round panel is given this container, which it passes on to addItem and
            // removeItem for its rows.
            go.GetComponent<RoundSubviewPanel>().round_subview_container = round_subview_container;

            go.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.subview_spacing_y;
        });
        

        onRoundSubviewRemoveBtnClicked.AddListener(remove_listener = (string config_name) =>
        {
            removeItem(round_subview_container, config_name, ConfigData.subview_spacing_y);
        });

        round_subview_container.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.subview_spacing_y;
    }

    void OnDestroy()
    {
        onRoundSubviewRemoveBtnClicked.RemoveListener(remove_listener);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setSceneType(SceneType scene_type)
    {
        this.scene_type = scene_type;

        // Only Motionless hides the subview section; getSubviews also checks this stored type.
        if (scene_type != SceneType.Motionless)
        {
            subview_section.SetActive(true);
        }
        else
        {
            subview_section.SetActive(false);
        }
    }

    // 为 panel 设置 subview
    public void setSubviews(List<List<int>> subview_indexs, List<string> paths)
    {

        // Each inner list becomes one round panel: [[0,1,2],[3,4,5,6,7,8]] gives two panels, the
        // first with one row of three paths and the second with two.
        int n_round = subview_indexs.Count;
        for (int i_panel = 0; i_panel < n_round; i_panel++)
        {
            // The index keeps the names of panels made in the same clock tick apart.
            string config_name = System.DateTime.Now.ToString("yyyyMMddHHmmssffff") + "_" + i_panel;
            GameObject go = addItem(round_subview_container, round_subview_panel_prefab, ConfigData.subview_spacing_y, config_name, round_subview_container);

            // 每 round 一个 panel
            RoundSubviewPanel panel = go.GetComponent<RoundSubviewPanel>();
            panel.round_subview_container = round_subview_container;
            panel.setRoundSubviews(subview_indexs[i_panel], paths);

            go.GetComponent<VerticalLayoutGroup>().spacing = ConfigData.subview_spacing_y;
        }
    }

    // 返回 panel 的所有 subview of none round type
    public List<List<string>> getSubviews()
    {
        List<List<string>> res = new List<List<string>>();

        // For Motionless scenes the result is empty, though the container is still cleared below.
        if (scene_type != SceneType.Motionless)
        {
            // 获取到了本 panel 下的所有 RoundSubviewPanel
            RoundSubviewPanel[] panels = round_subview_container.transform.GetComponentsInChildren<RoundSubviewPanel>();
            Debug.Log("n_round: " + panels.Length);
            // 遍历
            foreach (RoundSubviewPanel panel in panels)
            {
                // Each entry is the round's paths, three per row, not the indexes setSubviews
                // took.
                List<string> path_region = panel.getRoundSubviews();
                res.Add(path_region);
            }
        }

        removeChildren(round_subview_container);

        return res;
    }
}
