/*
 * Holds the program's global settings as static fields that any code can read and reassign:
 * gender, record folder, area, school, class and user identifiers, pose thresholds, IRT tuning,
 * scoring, angles, motion timing and layout spacing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ConfigData
{
    public static Gender gender = Gender.Boy;

    /// <summary>
    /// Evaluated once, when the class is first used, to the current user's Documents folder.
    /// </summary>
    public static string record_root = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

    public static string area_code = "51";
    public static string school_code = "SampleSchool";
    public static string class_code = "lion";
    public static string user_id = "446";
    /// <summary>
    /// Null until assigned elsewhere, so readers must check it before use.
    /// </summary>
    public static Dictionary<string, List<string[]>> area_dict = null;

    public static int n_posture = 5;

    public static float init_x_threshold = 1f;
    public static float init_y_threshold = 0.2f;
    public static float init_z_threshold = 0.5f;

    public static float min_threshold = 0.4f ;
    public static float max_threshold = 1f ;

    public static float init_threshold = 1f;

    public static bool enable_IRT_modify = true;
    public static float learning_rate = 0.05f;
    public static float substantially_irt = 0.02f;
    //是否有主体
    public static bool is_subject = false;
    public static float subject_threshold_substantially = 0.2f;

    /// <summary>
    /// Readonly, unlike every other field here, so it cannot change after initialization.
    /// </summary>
    public static readonly float MODIFY_BUFFER = 5;

    public static float round_score_threshold = 0.75f;

    public static float z_axis_theta = 60;
    public static float z_screen_theta = 60;

    public static float moving_jump_height = 0.35f;
    public static float smooth_moving_step = 100f;
    public static float moving_interval = 0.01f;

    public static float subview_spacing_y = 15f; 
    public static float kvs_spacing_y = 15f;

}
