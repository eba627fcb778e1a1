/*
 * Holds a story's list of games and stores it as JSON in
 * StreamingAssets/StoryConfig/<config_name>.txt. load returns the parsed config, returns null when
 * parsing fails, and writes and returns an empty config when the file does not exist.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Newtonsoft.Json;

public class StoryConfig
{
    public List<GameStruct> games;
    public StoryConfig()
    {
        this.games = new List<GameStruct>();
    }
    public StoryConfig(List<GameStruct> games)
    {
        this.games = new List<GameStruct>();
        foreach (GameStruct game in games)
        {
            this.addGame(game);
        }
    }
    public void addGame(GameStruct game)
    {
        games.Add(game);
    }
    /// <summary>
    /// Returns a copy of the list, so callers can add or remove entries without changing games.
    /// </summary>
    public List<GameStruct> getGames()
    {
        return new List<GameStruct>(this.games);
    }
    /// <summary>
    /// A missing file is not an error here: an empty config is created and saved at once, so the
    /// next load finds the file.
    /// </summary>
    public static StoryConfig load(string config_name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, "StoryConfig", config_name + ".txt");
        StoryConfig config = null;
        if (File.Exists(path))
        {
            Utils.log("Load: " + path);
            StreamReader file = new StreamReader(path);
            string json = file.ReadToEnd();
            json = json.Trim();
            file.Close();
            Utils.log(string.Format("load_config:\n{0}", json));

            try
            {
                config = JsonConvert.DeserializeObject<StoryConfig>(json);
                Utils.log(String.Format("#games: {0}", config.games.Count));
            }
            catch (Exception ex)
            {
                Utils.error(ex.Message);
            }
        }
        else
        {
            config = new StoryConfig();
            config.save(config_name);
        }
        return config;
    }
    public void save(string config_name)
    {
        string path = Path.Combine(Application.streamingAssetsPath, "StoryConfig", config_name + ".txt");
        // CreateText replaces any existing file and needs the StoryConfig folder to exist already.
        StreamWriter file = new FileInfo(path).CreateText();
        string json = JsonConvert.SerializeObject(this);
        file.Write(json);
        file.Close();
        file.Dispose();
        Utils.log(string.Format("Save config: {0}", path));
    }
}
