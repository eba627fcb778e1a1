/*
 * Holds every setting of one game as public fields and writes them to, or reads them from, a JSON
 * text file under StreamingAssets/GameConfig. The constructor with optional parameters does three
 * things: it clamps numbers into ranges, and it turns grouped image paths into a list of unique
 * paths, a parallel list of "width_height" size strings from ImageLoader, and per-group index
 * lists into the unique paths. The constructor that takes every field stores the values exactly as
 * given. load either deserializes an existing file, or builds the defaults, saves them and returns
 * them, so the first load of a new name creates its file.
 */
using System.IO;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameConfigRecorder{

    public GameType game_type;
    public SceneType scene_type;
    public Customization customization;

    // background music setting
    public string background_music;
    // volumn of background music
    public float background_volumn;

    // Img show in the background
    public string bg_image;
    /// <summary>
    /// Size of bg_image as "width_height" (for example "1920_1080"), or "" when bg_image is empty;
    /// setBgImage sets it together with bg_image.
    /// </summary>
    public string bg_size;

    // The image show in the subview of the game
    public List<string> subview_images;
    /// <summary>
    /// Parallel to subview_images: entry i is the "width_height" size of subview_images[i], or ""
    /// for an empty path.
    /// </summary>
    public List<string> subview_image_sizes;
    /// <summary>
    /// One list per group passed to setSubviews; each int indexes into subview_images, so a path
    /// used by several groups is stored and sized once.
    /// </summary>
    public List<List<int>> subview_image_indexs;
    public bool hide_subview;

    // The game scene move together with player's body
    public bool is_movable;

    // action key setting
    public List<string> keys;
    /// <summary>
    /// Sizes and group index lists for keys, built the same way as for the subviews, by
    /// nonRepetitivePaths.
    /// </summary>
    public List<string> key_sizes;
    public List<List<int>> key_indexs;

    /// <summary>
    /// Left/right pose label pairs; an empty list when none is given.
    /// </summary>
    public List<Options> values;

    public List<string> sprite_values;
    public List<string> sprite_value_sizes;
    /// <summary>
    /// Unique sprite paths, their sizes and per-group indexes, all filled by setSpriteValues.
    /// </summary>
    public List<List<int>> sprite_value_indexs;


    public int n_forward, single_scale;
    public bool shuffle;

    /// <summary>
    /// feedback_images, feedback_sizes, feedback_musics and feedback_volumes are index-aligned; the
    /// first constructor fills four entries in each when none are given.
    /// </summary>
    public List<string> feedback_images;
    public List<string> feedback_sizes;
    public List<string> feedback_musics;
    public List<float> feedback_volumes;
    public float total_time, round_time, number_time, 
    question_buffer_time, after_selection_buffer_time, feedback_buffer_time, after_feedback_buffer_time, round_interval_time, feedback_dislay_time, score_dislay_time;


    /*
     constructor for game configuration recorder

    */
    public GameConfigRecorder(){}
    /// <summary>
    /// Builds a config from defaults or caller values and normalizes them: numbers are clamped,
    /// null lists become empty or four-entry lists, and every image path is sized from its file, so
    /// each non-empty path must name a readable image.
    /// </summary>
    public GameConfigRecorder(GameType game_type = GameType.Single, SceneType scene_type=SceneType.Motionless, Customization customization=Customization.None, 
     string background_music = "", float background_volumn = 60, string bg_image = "",
     List<List<string>> subview_images = null, bool hide_subview=true, bool is_movable=false,
     List<List<string>> keys = null, List<Options> values = null, List<List<string>> sprite_values=null,
     int n_forward=2, int single_scale=3, bool shuffle=false,
     List<string> feedback_images=null, List<string> feedback_musics=null, List<float> feedback_volumes=null,
     float total_time=180, float round_time=60, float number_time=10,
     float question_buffer_time=1, float after_selection_buffer_time=0.5f, float feedback_buffer_time=1, float after_feedback_buffer_time=0.5f,
      float round_interval_time=1, float feedback_dislay_time=1, float score_dislay_time=2
     ){

        this.game_type = game_type;
        this.scene_type = scene_type;
        this.customization = customization;
        this.background_music = background_music;
        // Clamped to 1..100: 0 becomes 1 and 150 becomes 100.
        this.background_volumn = Mathf.Min(100, Mathf.Max(background_volumn, 1));

        // Needs a non-null path; a non-empty path is opened to read its size.
        setBgImage(bg_image);
        setSubviews(subview_images);

        this.hide_subview = hide_subview;

        this.is_movable = is_movable;

        setKeys(keys);

        if(values == null){
            this.values = new List<Options>();
        }
        else{
            // The caller's list is kept by reference, so later changes to it show up here.
            this.values = values;
        }

        setSpriteValues(sprite_values);

        // Clamped to 0..2, so 5 becomes 2 and -1 becomes 0.
        this.n_forward = Math.Min(2, Math.Max(n_forward, 0));



        // Clamped to 1..10.
        this.single_scale = Math.Min(10, Math.Max(single_scale, 1));

        this.shuffle = shuffle;
    
        setFeedbackImages(feedback_images);


        if(feedback_musics==null){
            // Four empty entries by default, matching the four default feedback images.
            this.feedback_musics = Utils.initList(4, "");
        }
        else{
            this.feedback_musics = feedback_musics;
        }
        if(feedback_volumes==null){
            this.feedback_volumes = Utils.initList(4, 70f);
        }
        else{
            // Clamps the first four volumes to 1..100 in place, so the caller's list is changed
            // and must hold at least four entries; entries after the fourth stay unclamped.
            for(int i=0; i<4; i++){
                feedback_volumes[i] = Mathf.Min(100, Mathf.Max(feedback_volumes[i], 1));
            }
            this.feedback_volumes = feedback_volumes;
        }


        // Every timing is clamped to 0..86400 (60*60*24): a negative value becomes 0.
        this.total_time = Mathf.Min(60*60*24, Mathf.Max(total_time, 0));
        this.round_time = Mathf.Min(60*60*24, Mathf.Max(round_time, 0));
        this.number_time = Mathf.Min(60*60*24, Mathf.Max(number_time, 0));
        this.question_buffer_time = Mathf.Min(60*60*24, Mathf.Max(question_buffer_time, 0));
        this.after_selection_buffer_time = Mathf.Min(60*60*24, Mathf.Max(after_selection_buffer_time, 0));
        this.feedback_buffer_time = Mathf.Min(60*60*24, Mathf.Max(feedback_buffer_time, 0));
        this.after_feedback_buffer_time = Mathf.Min(60*60*24, Mathf.Max(after_feedback_buffer_time, 0));
        this.round_interval_time = Mathf.Min(60*60*24, Mathf.Max(round_interval_time, 0));
        this.feedback_dislay_time = Mathf.Min(60*60*24, Mathf.Max(feedback_dislay_time, 0));
        this.score_dislay_time = Mathf.Min(60*60*24, Mathf.Max(score_dislay_time, 0));
    }

    /// <summary>
    /// Takes every field, sizes and index lists included, and stores each one as given, with no
    /// clamping, defaulting or file access; any list may stay null.
    /// </summary>
    public GameConfigRecorder(
        GameType game_type,
        SceneType scene_type,
        Customization customization,
        string background_music,
        float background_volumn,
        string bg_image,
        string bg_size,
        List<string> subview_images,
        List<string> subview_image_sizes,
        List<List<int>> subview_image_indexs,
        bool hide_subview,
        bool is_movable,

        List<string> keys,
        List<string> key_sizes,
        List<List<int>> key_indexs,
        List<Options> values,
        List<string> sprite_values,
        List<string> sprite_value_sizes,
        List<List<int>> sprite_value_indexs,


        int n_forward,
        int single_scale,
        bool shuffle,
        List<string> feedback_images,
        List<string> feedback_sizes,
        List<string> feedback_musics,
        List<float> feedback_volumes,
        float total_time,
        float round_time,
        float number_time,
        float question_buffer_time,
        float after_selection_buffer_time,
        float feedback_buffer_time,
        float after_feedback_buffer_time,
        float round_interval_time,
        float feedback_dislay_time,
        float score_dislay_time
    )
    {
        Utils.log("for load in");
        this.game_type = game_type;
        this.scene_type = scene_type;
        this.customization = customization;
        this.background_music = background_music;
        this.background_volumn = background_volumn;
        this.bg_image = bg_image;
        this.bg_size = bg_size;
        this.subview_images = subview_images;
        this.subview_image_sizes = subview_image_sizes;
        this.subview_image_indexs = subview_image_indexs;
        this.hide_subview = hide_subview;
        this.is_movable = is_movable;
        this.keys = keys;
        this.key_sizes = key_sizes;
        this.key_indexs = key_indexs;
        this.values = values;
        this.sprite_values = sprite_values;
        this.sprite_value_sizes = sprite_value_sizes;
        this.sprite_value_indexs = sprite_value_indexs;
        this.n_forward = n_forward;
        this.single_scale = single_scale;
        this.shuffle = shuffle;
        this.feedback_images = feedback_images;
        this.feedback_sizes = feedback_sizes;
        this.feedback_musics = feedback_musics;
        this.feedback_volumes = feedback_volumes;
        this.total_time = total_time;
        this.round_time = round_time;
        this.number_time = number_time;
        this.question_buffer_time = question_buffer_time;
        this.after_selection_buffer_time = after_selection_buffer_time;
        this.feedback_buffer_time = feedback_buffer_time;
        this.after_feedback_buffer_time = after_feedback_buffer_time;
        this.round_interval_time = round_interval_time;
        this.feedback_dislay_time = feedback_dislay_time;
        this.score_dislay_time = score_dislay_time;
    }   

    /// <summary>
    /// Keeps bg_size in step with bg_image; call this instead of assigning bg_image alone.
    /// </summary>
    public void setBgImage(string bg_image){
        this.bg_image = bg_image;
        if(bg_image.Equals("")){
            bg_size = "";
        }
        else{
            // Sizes a one-element list and takes its only result.
            bg_size = ImageLoader.loadImageSizes(new List<string>{bg_image})[0];
        }
    }

    /// <summary>
    /// A null argument leaves three empty lists; otherwise the groups are collapsed to unique paths
    /// with their sizes and indexes.
    /// </summary>
    public void setSubviews(List<List<string>> subview_images){
        if(subview_images==null){
            this.subview_images = new List<string>();
            this.subview_image_sizes = new List<string>();
            this.subview_image_indexs = new List<List<int>>();
        }
        else{
            var result = nonRepetitivePaths(subview_images);
            this.subview_images = result.Item1;
            this.subview_image_sizes = result.Item2;
            this.subview_image_indexs = result.Item3;
        }
    }
    /// <summary>
    /// Same as setSubviews, for the action key images.
    /// </summary>
    public void setKeys(List<List<string>> keys){
        if(keys==null){
            this.keys = new List<string>();
            this.key_sizes = new List<string>();
            this.key_indexs = new List<List<int>>();
        }
        else{
            var result = nonRepetitivePaths(keys);
            this.keys = result.Item1;
            this.key_sizes = result.Item2;
            this.key_indexs = result.Item3;
        }

    }
    /// <summary>
    /// Same as setSubviews, for the sprite value images.
    /// </summary>
    public void setSpriteValues(List<List<string>> sprite_values){
        if(sprite_values==null){
            this.sprite_values = new List<string>();
            this.sprite_value_sizes = new List<string>();
            this.sprite_value_indexs = new List<List<int>>();
        }
        else{
            var result = nonRepetitivePaths(sprite_values);
            this.sprite_values = result.Item1;
            this.sprite_value_sizes = result.Item2;
            this.sprite_value_indexs = result.Item3;
        }
    }
    /// <summary>
    /// A null list becomes four empty paths, whose sizes are all "", so feedback_sizes always has
    /// one entry per feedback image.
    /// </summary>
    public void setFeedbackImages(List<string> feedback_images){
        if(feedback_images == null){
            feedback_images = Utils.initList(4, "");
        }
        this.feedback_images = feedback_images;
        this.feedback_sizes = ImageLoader.loadImageSizes(feedback_images);
    }

    /// <summary>
    /// Writes all public fields as JSON to StreamingAssets/GameConfig/&lt;config_name&gt;.txt and
    /// replaces any existing file; the GameConfig folder must already exist.
    /// </summary>
    public void save(string config_name){
        string save_path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "GameConfig", config_name + ".txt");
        StreamWriter sw = new FileInfo(save_path).CreateText();
        string json_str = Newtonsoft.Json.JsonConvert.SerializeObject(this);
        sw.Write(json_str);
        sw.Close(); sw.Dispose();
        Utils.log($"Save config: {save_path}");
    }

    /// <summary>
    /// Reads the same path that save writes. Newtonsoft.Json uses the public parameterless
    /// constructor here, so loaded values skip all clamping and size lookups. A parse error is
    /// logged and null is returned.
    /// </summary>
    public static GameConfigRecorder load(string config_name){
        string load_path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "GameConfig", config_name + ".txt");
        GameConfigRecorder game_config = null;
        if(File.Exists(load_path)){
            StreamReader sr = new StreamReader(load_path);
            string json_str = sr.ReadToEnd();
            json_str = json_str.Trim();
            sr.Close();
            Utils.log($"load_config:\n{json_str}");
            try{
                game_config = Newtonsoft.Json.JsonConvert.DeserializeObject<GameConfigRecorder>(json_str);
            }
            catch(Exception e){
                Utils.error(e.Message);
            }
        }
        else{
            Utils.log("new GameConfigRecorder: " + config_name);
            // Builds the defaults through the optional-parameter constructor and saves them, so
            // the next load of this name reads the file.
            game_config = new GameConfigRecorder(GameType.Single, SceneType.Motionless, Customization.None, "", 60, "",
                null, true, false,
                null, null, null,
                2, 3, false,
                null, null, null, 
                180, 60, 10,
                1, 0.5f, 1, 0.5f, 
                1, 1, 2
            );
            game_config.save(config_name);
        }
        return game_config;
    } 

    /// <summary>
    /// Flattens groups of paths into unique paths in first-seen order, plus per-group indexes into
    /// them. For [["a","b"],["b","c"]] it returns paths [a,b,c], indexes [[0,1],[1,2]] and the
    /// sizes of a, b and c. An empty string is kept like any other path and sized as ""; a null
    /// group makes the loop throw.
    /// </summary>
    public static Tuple<List<string>, List<string>, List<List<int>>> nonRepetitivePaths(List<List<string>> multi_paths){
        List<string> paths = new List<string>();
        List<List<int>> indexs = new List<List<int>>();

        List<int> tmp_indexs;
        int num_of_path = 0;
        var path_idxs = new Dictionary<string, int>();
        foreach(var sub_paths in multi_paths){
            tmp_indexs = new List<int>();
            foreach(var path in sub_paths){
                if(!path_idxs.ContainsKey(path)){
                    paths.Add(path);
                    path_idxs.Add(path, num_of_path);
                    num_of_path ++;
                }
                tmp_indexs.Add(path_idxs[path]);
            }
            indexs.Add(tmp_indexs);
        }
        // Sizes are looked up once per unique path, in the same order as paths.
        var sizes = ImageLoader.loadImageSizes(paths);

        return Tuple.Create(paths, sizes, indexs);
    }
}
