/*
 * Test component wiring a button to a file-picker dialog: Start registers the click handler, a
 * click stores the picked path in a FileUnit, and pressing S prints that path.
 */
using UnityEngine;

using UnityCanvas;
using UnityEngine.UI;
using static Utils;


public class RefTest : MonoBehaviour
{
    public Button btn;
    public InputField inf;
    private FileUnit fu;
    void Start()
    {
        fu = new FileUnit(btn, inf);
        setButtonListener(btn, inf, ref fu, "image");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            print(fu.path);
        }
    }

    /// <summary>
    /// The ref parameter replaces the caller's FileUnit with the one the click handler writes into;
    /// "music" and "video" open those dialogs, and any other type opens the image dialog.
    /// </summary>
    public void setButtonListener(Button btn, InputField inf, ref FileUnit fu, string type = "image")
    {
        FileUnit fu_ = new FileUnit(btn, inf);

        fu_.btn.onClick.AddListener(() =>
        {
            string path = "";
            switch (type)
            {
                case "music":
                    path = FileDialog.GetMusicPath("wav");
                    break;
                case "video":
                    path = FileDialog.GetVideoPath("avi,flv,wmv,mp4,mov");
                    break;
                case "image":
                default:
                    path = FileDialog.GetImagePath("png,jpg,jpeg");
                    break;
            }
            fu_.setPath(path);
        });

        fu = fu_;
    }
}
