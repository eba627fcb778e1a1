/*
 * Holds one row of three image paths, each shown through a button, input field and FileUnit;
 * initSubviewEditor sets them up once, getRowSubviewPaths reads them back in order, and the remove
 * button hands this object's name to the owner's delegate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubviewEditor : ModGameEditor
{
    public Button btn1;
    public InputField inf1;
    FileUnit fu1;

    public Button btn2;
    public InputField inf2;
    FileUnit fu2;

    public Button btn3;
    public InputField inf3;
    FileUnit fu3;

    public Button remove_btn;

    bool is_fu_constructed = false;

    // Start is called before the first frame update
    void Start()
    {
        remove_btn.onClick.AddListener(() =>
        {
            if (removeBtnDelegate != null)
            {
                removeBtnDelegate.Invoke(this.gameObject.name);
            }
        });
    }

    public void initSubviewEditor(string path1, string path2, string path3)
    {
        if (!is_fu_constructed)
        {
            setBtnListenerAndPath(btn1, inf1, path1, ref fu1, "image");
            setBtnListenerAndPath(btn2, inf2, path2, ref fu2, "image");
            setBtnListenerAndPath(btn3, inf3, path3, ref fu3, "image");

            is_fu_constructed = true;
        }
    }

    private void setBtnListenerAndPath(Button btn, InputField inf, string full_path, ref FileUnit fu, string type = "image")
    {
        // fu is passed by ref so setButtonListener can store the FileUnit straight into fu1, fu2
        // or fu3 before setPath uses it.
        setButtonListener(btn, inf, ref fu, type);

        fu.setPath(full_path);
    }

    /// <summary>
    /// Needs initSubviewEditor to have run, since only it assigns the three FileUnit fields.
    /// </summary>
    public List<string> getRowSubviewPaths()
    {
        // 得到本 subview row 的 path 数组，长度为 3
        return new List<string> { fu1.path, fu2.path, fu3.path };
    }
}
