/*
 * Edits one story entry in the project panel, reporting each change to ProjectPanel's static
 * events keyed by this object's name: name edits under "story", picked images under "image", plus
 * edit and remove requests.
 */
using UnityEngine;
using UnityEngine.UI;

public class StroyEditor : MonoBehaviour
{
    public InputField story_name_input;
    public Button select_image_btn;
    public InputField image_inf;
    FileUnit image_fu;
    public Button editor_btn;
    public Button remove_btn;

    // Start is called before the first frame update
    void Start()
    {
        story_name_input.onValueChanged.AddListener((story_name) =>
        {
            ProjectPanel.onParamChanged.Invoke(this.gameObject.name, "story", story_name);
        });

        // 每创建一组新story 便执行
        if (image_fu == null)
        {
            image_fu = new FileUnit(select_image_btn, image_inf);
        }
        select_image_btn.onClick.AddListener(() => 
        {
            string image_path = UnityCanvas.FileDialog.GetImagePath("png,jpg,jpeg");
            image_fu.setPath(image_path);
            ProjectPanel.onParamChanged.Invoke(this.gameObject.name, "image", image_path);
        });

        editor_btn.onClick.AddListener(() =>
        {
            ProjectPanel.onEdit.Invoke(this.gameObject.name);
        });

        remove_btn.onClick.AddListener(() =>
        {
            ProjectPanel.onStoryRemoveBtnClicked.Invoke(this.gameObject.name);
        });
    }

    public void setStroyEditor(StoryStruct story)
    {
        story_name_input.text = story.story_name;

        // A fresh FileUnit replaces any existing one each time a story is applied.
        image_fu = new FileUnit(select_image_btn, image_inf);
        image_fu.setPath(story.image_path);
    }
}
