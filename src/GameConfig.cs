/*
 * Turns a saved game configuration into loaded runtime assets, checks a raw configuration record
 * for consistency, and builds numeric tags and readable names for configuration variants. The
 * static load method reads a GameConfigRecorder by name and awaits the background, grouped image,
 * feedback and audio loads one after another. It then passes the results to the constructor, which
 * unpacks the four feedback slots into named fields and replaces any zero time limit with a
 * default. isValidRecorder is a separate step that load does not call. It runs a short-circuit
 * chain of private checks, the last of which is keyed by the tag from GetConfigTag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Threading.Tasks;
using CSharpExpansion;

/// <summary>
/// Holds one fully loaded configuration. Image groups are lists of lists whose inner Sprite objects
/// may be shared between groups, because nonRepetitiveImages loads each file once and reuses it.
/// </summary>
public class GameConfig
{
    /// <summary>
    /// Game type, scene type and the shuffle and movable flags together select the configuration
    /// variant that GetConfigTag and GetConfigString encode.
    /// </summary>
    public GameType game_type;
    public SceneType scene_type;
    public Customization customization;

    public AudioClip background_music;
    public float background_volumn;
    public Sprite background_image;


    /// <summary>
    /// One inner list per subview group, built from the recorder's subview index lists.
    /// </summary>
    public List<List<Sprite>> scene_images;
    public bool hide_subview;
    public bool is_movable;

    /// <summary>
    /// Key image groups, one per entry of the recorder's key_indexs; under Single validation each
    /// group holds exactly one sprite.
    /// </summary>
    public List<List<Sprite>> sprite_keys;
    public List<Options> values;
    public List<List<Sprite>> sprite_values;

    /// <summary>
    /// Copied unchanged from the recorder; checkSubview compares single_scale against group counts
    /// for several tags.
    /// </summary>
    public int n_forward;
    public int single_scale;
    public bool shuffle;

    /// <summary>
    /// Filled from slots 0 to 3 of the feedback lists in the order correct, wrong, success, fail.
    /// </summary>
    public Sprite correct_image;
    public AudioClip correct_music;
    public float correct_vol;
    public Sprite wrong_image;
    public AudioClip wrong_music;
    public float wrong_vol;
    public Sprite success_image;
    public AudioClip success_music;
    public float success_vol;
    public Sprite fail_image;
    public AudioClip fail_music;
    public float fail_vol;

    /// <summary>
    /// Zero in the recorder is stored as 86400 by gameTimeTool; any other value, including a
    /// negative one, is kept.
    /// </summary>
    public float total_time;
    public float round_time;
    public float number_time;

    /// <summary>
    /// Buffer and display times are stored as given, with no zero default.
    /// </summary>
    public float question_buffer_time;
    public float after_selection_buffer_time;
    public float feedback_buffer_time;
    public float after_feedback_buffer_time;
    public float round_interval_time;
    public float feedback_dislay_time;
    public float score_dislay_time;

    /// <summary>
    /// Takes already loaded assets. The three feedback lists must each have at least four entries
    /// in the fixed order correct, wrong, success, fail, or the indexing below throws; extra
    /// entries are ignored.
    /// </summary>
    public
    GameConfig(
        GameType game_type,
        SceneType scene_type,
        Customization customization,

        AudioClip background_music,
        float background_volumn,
        Sprite background_image,

        List<List<Sprite>> scene_images,
        bool hide_subview,
        bool is_movable,

        List<List<Sprite>> sprite_keys,
        List<Options> values,
        List<List<Sprite>> sprite_values,

        int n_forward,
        int single_scale,
        bool shuffle,

        List<Sprite> feedback_images,
        List<AudioClip> feedback_musics,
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
        float score_dislay_time)
    {
        this.game_type = game_type;
        this.scene_type = scene_type;
        this.customization = customization;

        this.background_music = background_music;
        this.background_volumn = background_volumn;
        this.background_image = background_image;

        this.scene_images = scene_images;
        this.hide_subview = hide_subview;
        this.is_movable = is_movable;

        this.sprite_keys = sprite_keys;
        this.values = values;
        this.sprite_values = sprite_values;

        this.n_forward = n_forward;
        this.single_scale = single_scale;
        this.shuffle = shuffle;

        // Slot 0 fills correct, 1 wrong, 2 success and 3 fail; checkFeedback demands exactly four
        // image, size and music entries, but volumes are only read here.
        this.correct_image = feedback_images[0];
        this.correct_music = feedback_musics[0];
        this.correct_vol = feedback_volumes[0];
        this.wrong_image = feedback_images[1];
        this.wrong_music = feedback_musics[1];
        this.wrong_vol = feedback_volumes[1];
        this.success_image = feedback_images[2];
        this.success_music = feedback_musics[2];
        this.success_vol = feedback_volumes[2];
        this.fail_image = feedback_images[3];
        this.fail_music = feedback_musics[3];
        this.fail_vol = feedback_volumes[3];

        // gameTimeTool maps 0 to 86400, so a recorder value of 0 yields total_time 86400 while 30
        // stays 30.
        this.total_time = gameTimeTool(total_time);
        this.round_time = gameTimeTool(round_time);
        this.number_time = gameTimeTool(number_time);


        this.question_buffer_time = question_buffer_time;
        this.after_selection_buffer_time = after_selection_buffer_time;
        this.feedback_buffer_time = feedback_buffer_time;
        this.after_feedback_buffer_time = after_feedback_buffer_time;
        this.round_interval_time = round_interval_time;
        this.feedback_dislay_time = feedback_dislay_time;
        this.score_dislay_time = score_dislay_time;
    }

    /// <summary>
    /// Every await runs in sequence, so the total load time is the sum of all loads. Any exception
    /// from the recorder or a loader propagates to the caller and no partial config is returned.
    /// </summary>
    public static
    async Task<GameConfig>
    load(string config_name)
    {
        Utils.log($"config_name: {config_name}");
        // Everything below reads from this recorder, so its fields must already be populated; no
        // validation happens in this method.
        GameConfigRecorder recorder = GameConfigRecorder.load(config_name);
        Utils.log($"Load GameConfigRecorder");

        Utils.log($"background_music: {recorder.background_music}");
        AudioClip background_music = await AudioLoader.loadAudioWav(recorder.background_music);
        Utils.log($"Load background_music");
        Sprite background_image = await ImageLoader.loadSprite(recorder.bg_image, recorder.bg_size);
        Utils.log($"Load background_image");

        // Each unique subview file is loaded once, then arranged into groups by
        // subview_image_indexs; every index must be below the number of files or the list indexer
        // throws.
        List<List<Sprite>> scene_images = await nonRepetitiveImages(
            recorder.subview_images,
            recorder.subview_image_sizes,
            recorder.subview_image_indexs);
        Utils.log($"#scene_images: {scene_images.Count}");

        List<List<Sprite>> sprite_keys = await nonRepetitiveImages(
            recorder.keys,
            recorder.key_sizes,
            recorder.key_indexs);
        Utils.log($"#sprite_keys: {sprite_keys.Count}");

        // For Single configurations sprite_values may be empty, in which case nonRepetitiveImages
        // returns an empty list without reading the index lists.
        List<List<Sprite>> sprite_values = await nonRepetitiveImages(
            recorder.sprite_values,
            recorder.sprite_value_sizes,
            recorder.sprite_value_indexs);
        Utils.log($"#sprite_values: {sprite_values.Count}");

        // Feedback images and sizes are paired by position; the constructor later takes the first
        // four results by slot.
        List<Sprite> feedback_images = await ImageLoader.loadSprites(
            recorder.feedback_images,
            recorder.feedback_sizes);
        List<AudioClip> feedback_musics = await AudioLoader.loadAudioWavs(
            recorder.feedback_musics);

        return new GameConfig(
            recorder.game_type,
            recorder.scene_type,
            recorder.customization,

            background_music,
            recorder.background_volumn,
            background_image,

            scene_images,
            recorder.hide_subview,
            recorder.is_movable,

            sprite_keys,
            recorder.values,
            sprite_values,

            recorder.n_forward,
            recorder.single_scale,
            recorder.shuffle,

            feedback_images,
            feedback_musics,
            recorder.feedback_volumes,

            recorder.total_time,
            recorder.round_time,
            recorder.number_time,

            recorder.question_buffer_time,
            recorder.after_selection_buffer_time,
            recorder.feedback_buffer_time,
            recorder.after_feedback_buffer_time,
            recorder.round_interval_time,
            recorder.feedback_dislay_time,
            recorder.score_dislay_time);
    }

    /// <summary>
    /// Returns true only if every check passes. The &amp;&amp; chain stops at the first failure,
    /// and the order matters: checkKeysIndexs rejects an empty key_indexs before
    /// checkSpriteValueIndexs and checkSubview compare other lists against it.
    /// </summary>
    public
    bool isValidRecorder(GameConfigRecorder recorder)
    {

        // Computed before the checks so checkSubview can select its rule from the combined type,
        // scene, shuffle and movable digits.
        int tag = GetConfigTag(recorder.game_type, recorder.scene_type, recorder.shuffle, recorder.is_movable);
        return
            checkBgImage(recorder.bg_image, recorder.bg_size) &&
            checkFeedback(recorder.feedback_images, recorder.feedback_sizes, recorder.feedback_musics) &&
            checkKeys(recorder.game_type, recorder.keys, recorder.key_sizes) &&
            checkKeysIndexs(recorder.game_type, recorder.key_indexs) &&
            checkValues(recorder.game_type, recorder.values) &&
            checkSpriteValues(recorder.game_type, recorder.sprite_values, recorder.sprite_value_sizes) &&
            checkSpriteValueIndexs(recorder.game_type, recorder.sprite_value_indexs, recorder.key_indexs) &&
            checkSubview(tag, recorder.subview_image_indexs, recorder.key_indexs, recorder.single_scale);
    }
    private
    bool checkBgImage(string bg_image, string bg_size)
    {
        // Both the background path and its size string must be non-empty.
        return bg_image != "" && bg_size != "";

    }
    private
    bool checkFeedback(List<string> feedback_images, List<string> feedback_sizes, List<string> feedback_musics)
    {
        // Exactly four entries are required in each list, matching the four slots the constructor
        // unpacks.
        if (feedback_images.Count != 4 || feedback_sizes.Count != 4 || feedback_musics.Count != 4)
        {
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            // Only image paths and sizes are tested for emptiness; music paths need only the count
            // of four.
            if (feedback_images[i] == "" ||
                  feedback_sizes[i] == "")
            {
                return false;
            }
        }
        return true;
    }
    private
    bool checkKeys(GameType game_type, List<string> keys, List<string> key_sizes)
    {
        // Keys and sizes are paired by position, so the lists must be non-empty and equally long.
        if (keys.Count <= 0 ||
          key_sizes.Count <= 0 ||
          keys.Count != key_sizes.Count)
        {
            return false;
        }
        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i] == "" ||
                  key_sizes[i] == "")
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Single requires every key group to hold exactly one index, and Choice requires every group
    /// to hold at least one. Any other game type needs only a non-empty outer list.
    /// </summary>
    private
    bool checkKeysIndexs(GameType game_type, List<List<int>> key_indexs)
    {
        if (key_indexs.Count <= 0)
        {
            return false;
        }
        switch (game_type)
        {
            case GameType.Single:
                foreach (var key_index in key_indexs)
                {
                    if (key_index.Count != 1)
                    {
                        return false;
                    }
                }
                break;
            case GameType.Choice:
                foreach (var key_index in key_indexs)
                {
                    if (key_index.Count <= 0)
                    {
                        return false;
                    }
                }
                break;
        }
        return true;
    }
    /// <summary>
    /// Single requires a left label on every option; Choice requires both left and right, so an
    /// option with right None passes for Single but fails for Choice.
    /// </summary>
    private
    bool checkValues(GameType game_type, List<Options> values)
    {
        if (values.Count <= 0)
        {
            return false;
        }
        switch (game_type)
        {
            case GameType.Single:
                foreach (var value in values)
                {
                    if (value.left == PoseLabel.None)
                    {
                        return false;
                    }
                }
                break;
            case GameType.Choice:
                foreach (var value in values)
                {
                    if (value.left == PoseLabel.None ||
                          value.right == PoseLabel.None)
                    {
                        return false;
                    }
                }
                break;
        }
        return true;
    }
    /// <summary>
    /// Single does not use sprite values and passes at once. Choice needs non-empty, equally long
    /// path and size lists with no empty entry.
    /// </summary>
    private
    bool checkSpriteValues(GameType game_type, List<string> sprite_values, List<string> sprite_value_sizes)
    {
        switch (game_type)
        {
            case GameType.Single:
                {
                    break;
                }
            case GameType.Choice:
                {
                    if (sprite_values.Count == 0 ||
                          sprite_value_sizes.Count == 0 ||
                          sprite_values.Count != sprite_value_sizes.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < sprite_values.Count; i++)
                    {
                        if (sprite_values[i] == "" || sprite_value_sizes[i] == "")
                        {
                            return false;
                        }
                    }
                    break;
                }
        }
        return true;
    }
    /// <summary>
    /// For Choice, the group counts must match and each sprite value group must be twice as long as
    /// its key group. For example, key group [3, 5] needs four sprite value indices; a mismatch in
    /// any group fails.
    /// </summary>
    private
    bool checkSpriteValueIndexs(GameType game_type, List<List<int>> sprite_value_indexs, List<List<int>> key_indexs)
    {
        switch (game_type)
        {
            case GameType.Single:
                break;
            case GameType.Choice:
                {
                    if (sprite_value_indexs.Count != key_indexs.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < sprite_value_indexs.Count; i++)
                    {
                        var key_index = key_indexs[i];
                        var sprite_value_index = sprite_value_indexs[i];
                        if (sprite_value_index.Count != 2 * key_index.Count)
                        {
                            return false;
                        }
                    }
                    break;
                }
        }
        return true;
    }
    /// <summary>
    /// Selects a shape rule by tag. Tags not listed in any case, and the four tags in the first
    /// case, need no subview data and pass. Each rule rejects an empty list before reading
    /// subview_image_indexs[0], so that access cannot go out of range.
    /// </summary>
    private
    bool checkSubview(int tag, List<List<int>> subview_image_indexs, List<List<int>> key_indexs, int single_scale)
    {
        switch (tag)
        {
            case 1001:
            case 1011:
            case 2001:
            case 2011:
                {
                    break;
                }
            // Outer count must equal single_scale and the first group must hold three indices per
            // key group; with 4 key groups and single_scale 2 that is 2 groups, the first of
            // length 12. Later groups are not measured.
            case 1111:
            case 1211:
            case 1310:
                {
                    if (subview_image_indexs.Count <= 0 ||
                        subview_image_indexs.Count != single_scale ||
                        subview_image_indexs[0].Count != key_indexs.Count * 3)
                    {
                        return false;
                    }
                    break;
                }
            // Mirror of the previous rule: outer count equals the number of key groups and the
            // first group holds single_scale * 3 indices, e.g. single_scale 2 gives 6.
            case 1101:
            case 1201:
            case 1300:
                {
                    if (subview_image_indexs.Count <= 0 ||
                          subview_image_indexs.Count != key_indexs.Count ||
                          subview_image_indexs[0].Count != single_scale * 3)
                    {
                        return false;
                    }
                    break;
                }
            // Like the single_scale-counted rule but doubled: with 4 key groups the first group
            // needs 4 * 2 * 3 = 24 indices.
            case 1311:
                {
                    if (subview_image_indexs.Count <= 0 ||
                          subview_image_indexs.Count != single_scale)
                    {
                        return false;
                    }
                    if (subview_image_indexs[0].Count != key_indexs.Count * 2 * 3)
                    {
                        return false;
                    }
                    break;
                }
            // Outer count equals the key group count and the first group needs single_scale * 6
            // indices, e.g. 12 for single_scale 2.
            case 1301:
                {
                    if (subview_image_indexs.Count <= 0 ||
                          subview_image_indexs.Count != key_indexs.Count)
                    {
                        return false;
                    }
                    if (subview_image_indexs[0].Count != single_scale * 2 * 3)
                    {
                        return false;
                    }
                    break;
                }
            // Checks every group, not just the first: group i must hold six indices per index in
            // key group i, so a key group of two indices needs 12 subview indices.
            case 2101:
            case 2111:
            case 2201:
            case 2211:
            case 2301:
            case 2311:
                {
                    if (subview_image_indexs.Count <= 0 ||
                          subview_image_indexs.Count != key_indexs.Count)
                    {
                        return false;
                    }
                    // Safe to index subview_image_indexs[i] because the counts were just shown to
                    // be equal.
                    for (int i = 0; i < key_indexs.Count; i++)
                    {
                        if (subview_image_indexs[i].Count != key_indexs[i].Count * 2 * 3)
                        {
                            return false;
                        }
                    }
                    break;
                }
            // Same per-group pairing as above with three indices per key index; a key group of two
            // indices needs 6.
            case 2100:
            case 2110:
            case 2200:
            case 2210:
            case 2300:
            case 2310:
                {
                    if (subview_image_indexs.Count <= 0 ||
                          subview_image_indexs.Count != key_indexs.Count)
                    {
                        return false;
                    }
                    for (int i = 0; i < key_indexs.Count; i++)
                    {
                        if (subview_image_indexs[i].Count != key_indexs[i].Count * 3)
                        {
                            return false;
                        }
                    }
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Packs the four inputs into decimal digits: game type in thousands, scene type in hundreds,
    /// shuffle in tens, movable in ones. For example, enum values 2 and 3 with shuffle true and
    /// movable false give 2310. The digits stay separate only while each enum value is below 10.
    /// </summary>
    public static
    int GetConfigTag(GameType game_type, SceneType scene_type, bool shuffle, bool movable)
    {
        return 1000 * (int)game_type + 100 * (int)scene_type + 10 * Convert.ToInt32(shuffle) + Convert.ToInt32(movable);
    }

    public static
    string GetConfigString(GameType game_type, SceneType scene_type, bool shuffle, bool movable)
    {
        // Game type : [Single, Choice]
        // Shuffle: [Shuffle, Unshuffle]
        // Movable: [Movable, Unmovable]
        string shuffle_str = shuffle ? "Shuffle" : "Unshuffle";
        // fuzzy decides whether the movable flag shows in the name: for Single only with ZAxis,
        // and for Choice with XAxis, YAxis or ZAxis.
        bool fuzzy = false;
        switch (game_type)
        {
            case GameType.Single:
                {
                    if (scene_type == SceneType.ZAxis)
                    {
                        fuzzy = true;
                    }
                }
                break;
            case GameType.Choice:
                {
                    if (scene_type == SceneType.XAxis
                        || scene_type == SceneType.YAxis
                        || scene_type == SceneType.ZAxis)
                    {
                        fuzzy = true;
                    }

                }
                break;
        }
        // Stays empty when fuzzy is false, so two configs differing only in movable get the same
        // string even though their tags differ.
        string movable_str = "";
        if (fuzzy)
        {
            movable_str = movable ? "Movable" : "Unmovable";
        }

        // Enum values render as their member names. For example, Choice, XAxis, shuffle true,
        // movable false gives "ChoiceXAxisShuffleUnmovable", while Single, XAxis, shuffle false
        // gives "SingleXAxisUnshuffle".
        return $"{game_type}{scene_type}{shuffle_str}{movable_str}";
    }
    /// <summary>
    /// Logs one tag-to-name line for each listed combination, pairing GetConfigTag with
    /// GetConfigString. Movable false is listed only for scene types where fuzzy makes the name
    /// depend on it.
    /// </summary>
    public static
    void printSubviewTags()
    {
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.Motionless, true, true)}: " + GetConfigString(GameType.Single, SceneType.Motionless, true, true));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.Motionless, false, true)}: " + GetConfigString(GameType.Single, SceneType.Motionless, false, true));

        Utils.log($"{GetConfigTag(GameType.Single, SceneType.XAxis, true, true)}: " + GetConfigString(GameType.Single, SceneType.XAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.XAxis, false, true)}: " + GetConfigString(GameType.Single, SceneType.XAxis, false, true));

        Utils.log($"{GetConfigTag(GameType.Single, SceneType.YAxis, true, true)}: " + GetConfigString(GameType.Single, SceneType.YAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.YAxis, false, true)}: " + GetConfigString(GameType.Single, SceneType.YAxis, false, true));

        Utils.log($"{GetConfigTag(GameType.Single, SceneType.ZAxis, true, true)}: " + GetConfigString(GameType.Single, SceneType.ZAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.ZAxis, false, true)}: " + GetConfigString(GameType.Single, SceneType.ZAxis, false, true));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.ZAxis, false, false)}: " + GetConfigString(GameType.Single, SceneType.ZAxis, false, false));
        Utils.log($"{GetConfigTag(GameType.Single, SceneType.ZAxis, true, false)}: " + GetConfigString(GameType.Single, SceneType.ZAxis, true, false));

        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.Motionless, true, true)}: " + GetConfigString(GameType.Choice, SceneType.Motionless, true, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.Motionless, false, true)}: " + GetConfigString(GameType.Choice, SceneType.Motionless, false, true));

        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.XAxis, true, true)}: " + GetConfigString(GameType.Choice, SceneType.XAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.XAxis, false, true)}: " + GetConfigString(GameType.Choice, SceneType.XAxis, false, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.XAxis, false, false)}: " + GetConfigString(GameType.Choice, SceneType.XAxis, false, false));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.XAxis, true, false)}: " + GetConfigString(GameType.Choice, SceneType.XAxis, true, false));

        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.YAxis, true, true)}: " + GetConfigString(GameType.Choice, SceneType.YAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.YAxis, false, true)}: " + GetConfigString(GameType.Choice, SceneType.YAxis, false, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.YAxis, false, false)}: " + GetConfigString(GameType.Choice, SceneType.YAxis, false, false));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.YAxis, true, false)}:" + GetConfigString(GameType.Choice, SceneType.YAxis, true, false));

        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.ZAxis, true, true)}: " + GetConfigString(GameType.Choice, SceneType.ZAxis, true, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.ZAxis, false, true)}: " + GetConfigString(GameType.Choice, SceneType.ZAxis, false, true));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.ZAxis, false, false)}: " + GetConfigString(GameType.Choice, SceneType.ZAxis, false, false));
        Utils.log($"{GetConfigTag(GameType.Choice, SceneType.ZAxis, true, false)}:" + GetConfigString(GameType.Choice, SceneType.ZAxis, true, false));

    }

    /// <summary>
    /// Treats exactly 0 as no limit given and returns 24 * 60 * 60 = 86400 in its place; any
    /// non-zero value, including a negative one, is returned as is.
    /// </summary>
    private float gameTimeTool(float time_limit = 0)
    {
        if (time_limit != 0)
        {
            return time_limit;
        }
        return 24 * 60 * 60;
    }

    /// <summary>
    /// Loads each file once and returns one group per entry of indexs, with each group holding the
    /// sprites its indices point to. For files [a, b] and indexs [[0, 1], [1, 1]] the result is
    /// [[A, B], [B, B]], where the B entries are the same Sprite object.
    /// </summary>
    public static
    async Task<List<List<Sprite>>> nonRepetitiveImages(List<string> files, List<string> sizes, List<List<int>> indexs)
    {
        List<List<Sprite>> sprites = new List<List<Sprite>>();
        // With no files, the result is empty even if indexs is not, so callers get zero groups
        // rather than an exception.
        if (files.Count > 0)
        {
            List<Sprite> unique_sprites = await ImageLoader.loadSprites(
            files,
            sizes
            );
            Utils.log($"#unique_sprites: {unique_sprites.Count}");

            int n_group = indexs.Count;
            int n_sprite;
            for (int i = 0; i < n_group; i++)
            {

                n_sprite = indexs[i].Count;
                List<Sprite> one_group = new List<Sprite>();

                for (int j = 0; j < n_sprite; j++)
                {
                    // Each index must be between 0 and the number of loaded sprites minus one, or
                    // the list indexer throws.
                    int index = indexs[i][j];
                    one_group.Add(unique_sprites[index]);
                }
                sprites.Add(one_group);
            }
        }

        return sprites;
    }
}
