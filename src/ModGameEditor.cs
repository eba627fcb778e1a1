/*
 * Wires file pickers and numeric fields for editor forms. A picker button opens a file dialog
 * chosen by type and shows the picked path, either shortened in an InputField through a FileUnit
 * or in full in a Text. FileUnit keeps the full path while its field shows only the parent folder
 * and file name.
 */
using System.Collections.Generic;
using System.IO;
using UnityCanvas;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FileUnit
{
    public Button btn;
    public InputField inf;

    /// <summary>
    /// Full path from the dialog; the input field shows only its short form.
    /// </summary>
    public string path;
    public FileUnit(Button btn, InputField inf)
    {
        this.btn = btn;
        this.inf = inf;
    }

    public void setPath(string path)
    {
        this.path = path;
        inf.text = ModGameEditor.getShortPath(path);
    }
}
public class ModGameEditor : MonoBehaviour
{
    public delegate void RemoveBtnDelegate(string name);
    /// <summary>
    /// Set through setRemoveBtnDelegate and kept for derived editors to call with an item's name.
    /// </summary>
    protected RemoveBtnDelegate removeBtnDelegate;

    public void setButtonListener(Button btn, InputField inf, ref FileUnit fu, string type = "image"/*"image", "video", "music"*/)
    {
        // The caller's ref variable gets this unit at once; its path stays null until the button
        // is clicked and a file is picked.
        FileUnit fu_ = new FileUnit(btn, inf); 
        // A form loaded again keeps one listener a button, the one that fills the new FileUnit.
        fu_.btn.onClick.RemoveAllListeners();
        fu_.btn.onClick.AddListener(delegate ()
        {
            string path = "";
            // Any type other than music or video opens the image dialog.
            switch (type)
            {
                case "music":
                    path = FileDialog.GetMusicPath(ext: "wav");
                    break;
                case "video":
                    path = FileDialog.GetVideoPath(ext: "avi,flv,wmv,mp4,mov");
                    break;
                case "image":
                default:
                    path = FileDialog.GetImagePath(ext: "png,jpg,jpeg");
                    break;
            }
            fu_.setPath(path);
        });
        fu = fu_;
    }

    public void setButtonListener(Button button, Text display, string type = "image"/*"image", "video", "music"*/)
    {
        // Listeners already on the button are left in place, and the full path is shown rather
        // than the short one.
        button.onClick.AddListener(delegate ()
        {
            string path = "";
            switch (type)
            {
                case "music":
                    path = FileDialog.GetMusicPath(ext: "wav");
                    break;
                case "video":
                    path = FileDialog.GetVideoPath(ext: "avi,flv,wmv,mp4,mov");
                    break;
                case "image":
                default:
                    path = FileDialog.GetImagePath(ext: "png,jpg,jpeg");
                    break;
            }
            display.text = path;
        });
    }

    public void setInputValue(InputField input, float max_value = 100f, float min_value = 1f)
    {
        input.onEndEdit.AddListener(delegate (string value)
        {
            // An empty or non-numeric entry reads as 0, which the clamp raises to the minimum.
            float.TryParse(value, out float value_float);
            // With the defaults, 250 becomes 100 and 0.5 becomes 1.
            value_float = Mathf.Min(max_value, Mathf.Max(value_float, min_value));
            input.text = value_float.ToString();
        });
    }

    public void initDropdownOptions(Dropdown dropdown, System.Array array)
    {
        // 清空Dropdown的选项
        dropdown.options = new List<Dropdown.OptionData>();
        for (int i = 0; i < array.Length; i++)
        {
            dropdown.options.Add(new Dropdown.OptionData(array.GetValue(i).ToString()));
        }
    }

    public static string getShortPath(string path)
    {
        if (path == "")
            return "";
        // DirectoryInfo is used only to split the path: a/b/c.png gives b/c.png.
        DirectoryInfo file_info = new DirectoryInfo(path);
        return file_info.Parent.Name + "/" + file_info.Name;
    }

    public void setRemoveBtnDelegate(RemoveBtnDelegate remove_btn_delegate)
    {
        this.removeBtnDelegate = remove_btn_delegate;
    }
}
