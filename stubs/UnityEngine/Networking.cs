// Part of the Unity engine stand-in: UnityWebRequest for local files, completing on a later frame.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public string url { get; }
        public DownloadHandler downloadHandler { get; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        /// <summary>
        /// Always false here, unlike Unity, which sets it on HTTP error response codes.
        /// </summary>
        public bool isHttpError => false;
        public string error { get; private set; }
        UnityWebRequestAsyncOperation operation;

        internal UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        internal static string localPath(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return new Uri(url).LocalPath;
            return url;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation();
            EngineHost.schedule(0, finish);
            return operation;
        }

        void finish()
        {
            string path = localPath(url);
            // Any non-file scheme fails here as a network error, where Unity would send the
            // request.
            if (url.Contains("://") && !url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) || !File.Exists(path))
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
            else downloadHandler.receive(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path));
            isDone = true;
            operation.complete();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        internal string name;

        internal void receive(byte[] data, string name)
        {
            this.data = data;
            this.name = name;
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        public static AudioClip GetContent(UnityWebRequest request)
        {
            var handler = (DownloadHandlerAudioClip)request.downloadHandler;
            if (handler.data == null) return null;
            AudioClip clip = AudioClip.fromWav(handler.name, handler.data);
            if (clip == null) Debug.LogError("Cannot create FMOD::Sound instance for clip \"\" (FMOD error: Unsupported file or audio format. )");
            return clip;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, new DownloadHandler());
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored here; Unity uses it to choose the decoder.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, new DownloadHandlerAudioClip());
    }
}
