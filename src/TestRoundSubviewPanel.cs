/*
 * Loads a saved game configuration by name at startup and hands its scene type and subview images
 * to the panel, then logs each round's subview count whenever B is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LZ4Sharp;
using System;
using UnityCanvas;
using UnityEngine.Networking;

public class TestRoundSubviewPanel : MonoBehaviour {

    public string testConfigName = "202106231724364729";
    public SubviewPanel subview_panel;

    // Use this for initialization
    void Start () 
    {
        GameConfigRecorder config = GameConfigRecorder.load(testConfigName);
        subview_panel.setSceneType(config.scene_type);
        subview_panel.setSubviews(config.subview_image_indexs,config.subview_images);
    }
    
    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.B))// key down
        {
            List<List<string>> subviews = subview_panel.getSubviews();
            for(int i=0; i<subviews.Count; i++)
            {
                // Rows are integer division by three, so 7 subviews logs 2 rows.
                Utils.log(String.Format("round {0} has {1} subviews ({2} rows)", i,subviews[i].Count,subviews[i].Count/3));
            }
        }

       
    }

}
