/*
 * Fills a class dropdown from a fixed class-to-users table and, when a class is chosen, rebuilds
 * the user dropdown from that class's users.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DropdownTest : MonoBehaviour {

    public Dropdown class_dropdown;
    public Dropdown user_dropdown;
    public Text class_label;
    public Text user_label;

    Dictionary<string, List<string>> class_users;

    void Start() {
        // The text of the option at the chosen index is the key into class_users; the user options
        // are replaced, not added to, on each choice.
        class_dropdown.onValueChanged.AddListener((int item) => {
            Utils.log($"item: {item}, value: {class_dropdown.value}");
            string class_name = class_dropdown.options[item].text;
            foreach (Dropdown.OptionData option in class_dropdown.options) {
                Utils.log(option.text);
            }
            user_dropdown.options = new List<Dropdown.OptionData>();
            foreach (string student in class_users[class_name]) {
                user_dropdown.options.Add(new Dropdown.OptionData(student));
            }
        });

        // Users are added exactly as listed, so the repeated entries of class C show up repeatedly
        // in the user dropdown.
        class_users = new Dictionary<string, List<string>>() {
            { "A",  new List<string> { "1", "2", "3" } },
            { "B",  new List<string> { "4", "5", "6" } },
            { "C",  new List<string> { "7", "8", "9", "8", "9", "8", "9", "8", "9", "8", "9", "8", "9"} }
        };

        class_dropdown.options = new List<Dropdown.OptionData>();
        foreach (string class_name in class_users.Keys) {
            class_dropdown.options.Add(new Dropdown.OptionData(class_name));
        }

    }

    void Update() {
        
    }
}
