/*
 * Nine static dictionaries keyed by string, split into project, framework and game scopes by value
 * type, plus a map of pose labels; none is created here, so each stays null until other code
 * assigns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomizationData
{
    public static Dictionary<string, int> project_int;
    public static Dictionary<string, float> project_float;
    public static Dictionary<string, string> project_string;

    public static Dictionary<string, int> framework_int;
    public static Dictionary<string, float> framework_float;
    public static Dictionary<string, string> framework_string;

    public static Dictionary<string, int> game_int;
    public static Dictionary<string, float> game_float;
    public static Dictionary<string, string> game_string;

    public static Dictionary<string, PoseLabel> game_label;
}
