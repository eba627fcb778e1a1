/*
 * Wires three file pickers to file units on the first init, pre-fills their paths, and reports the
 * paths in key, left, right order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceKvsEditor : ModGameEditor {
    public Button key_btn;
    public InputField key_inf;
    FileUnit key_fu;
    public Button left_btn;
    public InputField left_inf;
    FileUnit left_fu;
    public Button right_btn;
    public InputField right_inf;
    FileUnit right_fu;
    /// <summary>
    /// Set after the first init, so later init calls change nothing and cannot refill the paths.
    /// </summary>
    bool is_fu_constructed;
    public Button remove_btn;

    void Start() {
        remove_btn.onClick.AddListener(() => {
            // Sends the object's name so the owner can tell which row to drop; with no delegate
            // set, the click does nothing.
            if (removeBtnDelegate != null)
                removeBtnDelegate(gameObject.name);
        });
    }
    public void initChoiceKvsEditor(string key_path, string left_path, string right_path) {
        if (!is_fu_constructed) {
            setBtnListenerAndPath(key_btn, key_inf, key_path, ref key_fu);
            setBtnListenerAndPath(left_btn, left_inf, left_path, ref left_fu);
            setBtnListenerAndPath(right_btn, right_inf, right_path, ref right_fu);
            is_fu_constructed = true;
        }
    }
    void setBtnListenerAndPath(Button btn, InputField inf, string full_path, ref FileUnit fu, string type = "image") {
        // fu is passed by ref, so setPath fills the field this call leaves.
        setButtonListener(btn, inf, ref fu, type);
        fu.setPath(full_path);
    }
    /// <summary>
    /// Call initChoiceKvsEditor first, since the units are unset before then.
    /// </summary>
    public List<string> getChoiceKvsPaths() {
        return new List<string>() { key_fu.path, left_fu.path, right_fu.path };
    }
}
