// Part of the Unity engine stand-in: assets (textures, sprites, audio, video), their players, cameras, Resources and async operations.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.Video;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the image's width and height are taken and no pixels are kept, unlike Unity, which
        /// decodes the image into the texture's pixel data.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream(data))
                using (var image = System.Drawing.Image.FromStream(stream))
                {
                    width = image.Width;
                    height = image.Height;
                    return true;
                }
            }
            catch (Exception)
            {
                // Unity shows an 8 x 8 question mark for data it cannot decode.
                width = height = 8;
                return false;
            }
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Frees nothing here; in Unity, Release frees the render texture's hardware resources.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit are ignored, unlike Unity, which keeps them on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, object_name = texture.name };
        }
    }

    public class AudioClip : Object
    {
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        internal static AudioClip fromWav(string name, byte[] data)
        {
            // RIFF/WAVE: a "fmt " chunk (sample rate at +4, block align at +12) and a "data" chunk.
            if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") return null;
            int frequency = 0, block_align = 0;
            for (int at = 12; at + 8 <= data.Length;)
            {
                string id = Encoding.ASCII.GetString(data, at, 4);
                int size = BitConverter.ToInt32(data, at + 4);
                if (id == "fmt " && at + 22 <= data.Length)
                {
                    frequency = BitConverter.ToInt32(data, at + 12);
                    block_align = BitConverter.ToInt16(data, at + 20);
                }
                else if (id == "data" && block_align > 0)
                {
                    int bytes = Math.Min(size, data.Length - at - 8);
                    return new AudioClip { object_name = name, frequency = frequency, samples = bytes / block_align };
                }
                at += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float current_volume = 1;
        double started_at = -1;

        public float volume { get => current_volume; set => current_volume = Mathf.Clamp(value, 0, 1); }
        public bool isPlaying => started_at >= 0 && clip != null && (loop || EngineHost.time < started_at + clip.length);

        public void Play() => started_at = clip == null ? -1 : EngineHost.time;
        public void Stop() => started_at = -1;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> on_completed;
        public bool isDone { get; private set; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else on_completed += value; }
            remove => on_completed -= value;
        }

        internal void complete()
        {
            isDone = true;
            on_completed?.Invoke(this);
            on_completed = null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        internal static string folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");

        /// <summary>
        /// Assets are read at load time from a Resources folder beside the program's files, unlike
        /// Unity, where they are built into the player. Files that share the stem are tried in
        /// sorted order until one loads as T.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(folder, path);
            string directory = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(directory)) return null;
            foreach (string file in Directory.GetFiles(directory).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f))
                if (load(file, typeof(T)) is T asset) return asset;
            return null;
        }

        static Object load(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(VideoClip)) return new VideoClip { object_name = name };
            byte[] data = File.ReadAllBytes(file);
            if (type == typeof(AudioClip)) return AudioClip.fromWav(name, data);
            if (type != typeof(Texture2D) && type != typeof(Sprite)) return null;
            var texture = new Texture2D(2, 2) { object_name = name };
            if (!texture.LoadImage(data)) return null;
            if (type == typeof(Texture2D)) return texture;
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        }

        /// <summary>
        /// Unloads nothing and completes on the next frame, unlike Unity, which frees assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            EngineHost.schedule(0, operation.complete);
            return operation;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        internal const int clip_frames = 180;   // 3 s at the engine's 60 frames a second
        VideoClip current_clip;
        string current_url = "";
        bool from_url;
        int started_frame = -1;

        public VideoClip clip { get => current_clip; set { current_clip = value; from_url = false; } }
        public string url { get => current_url; set { current_url = value ?? ""; from_url = true; } }

        /// <summary>
        /// The length is fixed whatever the clip or url, since nothing is decoded; Unity reads it
        /// from the video.
        /// </summary>
        public ulong frameCount => started_frame < 0 ? 0 : (ulong)clip_frames;
        public long frame => started_frame < 0 ? -1 : Math.Min(EngineHost.frame_count - started_frame, clip_frames - 1);
        public bool isPlaying => started_frame >= 0 && EngineHost.frame_count - started_frame < clip_frames;

        public void Play()
        {
            bool playable = from_url ? File.Exists(Networking.UnityWebRequest.localPath(current_url)) : current_clip != null;
            if (playable && !isPlaying) started_frame = EngineHost.frame_count;
        }

        public void Stop() => started_frame = -1;
    }
}
