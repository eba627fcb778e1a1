/*
 * Edits a single key image path: a dropdown filled from KvsPanel.label_array, a button and input
 * field bound to one FileUnit, and a remove button that hands this object's name to the owner's
 * removal delegate.
 */
using UnityEngine;
using UnityEngine.UI;


public class SingleKvsEditor : ModGameEditor
{
    /*
     * 处理所有项目的编辑
     */
    public Dropdown dropdown;

    public Button key_btn;
    public InputField key_inf;
    FileUnit key_fu;

    public Button remove_btn;

    bool is_fu_constructed = false;

    // Start is called before the first frame update
    void Start()
    {
        initDropdownOptions(dropdown, KvsPanel.label_array);

        remove_btn.onClick.AddListener(() =>
        {
            if (removeBtnDelegate != null)
            {
                removeBtnDelegate.Invoke(this.gameObject.name);
            }
        });
    }

    public void initSingleKvsEditor(string key_path)
    {
        // The guard makes later calls do nothing, so only the first key path given is kept.
        if (!is_fu_constructed)
        {
            setBtnListenerAndPath(key_btn, key_inf, key_path, ref key_fu, "image");

            is_fu_constructed = true;
        }
    }

    private void setBtnListenerAndPath(Button btn, InputField inf, string full_path, ref FileUnit fu, string type = "image")
    {
        setButtonListener(btn, inf, ref fu, type);

        fu.setPath(full_path);
    }

    public string getSingleKvsPath()
    {
        return key_fu.path;
    }
}
