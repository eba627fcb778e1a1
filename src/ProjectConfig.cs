/*
 * Holds the ordered list of stages and moves it to and from a JSON text file in Unity's
 * StreamingAssets folder. load is static and returns a new instance, or null when the file is
 * missing or the JSON fails to parse, so callers must check for null. save writes the current
 * stages back to the same path, replacing the file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

using System;
public class ProjectConfig
{
    public List<StoryStruct> stages;
    public ProjectConfig()
    {
        this.stages = new List<StoryStruct>();
    }
    /// <summary>
    /// Copies the given stages one by one into a fresh list, so later changes to the caller's list
    /// do not reach this config.
    /// </summary>
    public ProjectConfig(List<StoryStruct> stages)
    {
        this.stages = new List<StoryStruct>();
        foreach (StoryStruct story in stages)
        {
            this.addStage(story);
        }
    }
    public void addStage(StoryStruct stage)
    {
        stages.Add(stage);
    }
    /// <summary>
    /// Returns a copy of the list, so adding or removing entries in the result leaves stages
    /// unchanged.
    /// </summary>
    public List<StoryStruct> getStories()
    {
        return new List<StoryStruct>(this.stages);
    }
    public void setStages(List<StoryStruct> stages)
    {
        this.stages.Clear();
        this.stages = new List<StoryStruct>(stages);
    }
    public static ProjectConfig load()  // 讀取 config
    {
        string path = Path.Combine(Application.streamingAssetsPath, "ProjectConfig.txt");
        if (File.Exists(path))
        {
            Utils.log("Load: " + path);
            StreamReader file = new StreamReader(path);
            string json = file.ReadToEnd();
            json = json.Trim();
            file.Close();
            Utils.log(string.Format("load_config:\n{0}", json));

            ProjectConfig config = null;
            try
            {
                // A parse failure is only logged; config stays null and that null is returned.
                config = JsonConvert.DeserializeObject<ProjectConfig>(json);
            }
            catch (Exception ex)
            {
                Utils.error(ex.Message);
            }
            return config;
        }
        else
        {
            Utils.error("找不到檔案，請再次確認路徑與檔名，path: " + path);
            return null;
        }
    }
    public void save()      // 寫入 config
    {
        string path = Path.Combine(Application.streamingAssetsPath, "ProjectConfig.txt");
        StreamWriter file = new FileInfo(path).CreateText();
        string json = JsonConvert.SerializeObject(this);
        file.Write(json);
        file.Close();
        file.Dispose();
        Utils.log(string.Format("Save config: {0}", path));
    }
}
