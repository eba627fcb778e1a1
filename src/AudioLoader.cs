/*
 * Loads WAV clips from paths or URLs through UnityWebRequest and turns every failure into a null
 * clip instead of an exception. loadAudioWavs awaits loadAudioWav once per path, in order.
 * loadAudioWav skips empty paths. loadAudioClip sends the request and extracts the clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking; // 必要
using System.IO; // 必要
using System.Threading.Tasks;

public class AudioLoader : MonoBehaviour
{
    public static async Task<List<AudioClip>> loadAudioWavs(List<string> paths)
    {
        List<AudioClip> clips = new List<AudioClip>();
        // Awaiting each path in turn keeps results in path order, and empty or failed paths add
        // null, so ["a.wav", "", "b.wav"] gives [clip, null, clip], the same count.
        foreach (string path in paths)
        {
            Utils.log($"path: {path}");
            AudioClip clip = await loadAudioWav(path);
            clips.Add(clip);
        }
        return clips;
    }
    public static async Task<AudioClip> loadAudioWav(string path)
    {
        // An empty path makes no request and returns null.
        if (path.Equals(string.Empty))
        {
            return null;
        }
        Utils.log("path: " + path);
        return await loadAudioClip(path, AudioType.WAV);
    }

    public static async Task<AudioClip> loadAudioClip(string path, AudioType audio_type)
    {
        Utils.log("path: " + path);
        AudioClip content = null;
        UnityWebRequest audioRequest = null;
        try
        {
            audioRequest = UnityWebRequestMultimedia.GetAudioClip(path, audio_type);
            await audioRequest.SendWebRequest();
        }
        catch (System.Exception e)
        {
            Utils.error($"{e.Message}, {e.StackTrace}");
        }
        try
        {
            while (!audioRequest.isDone)
            {
                if (audioRequest.isNetworkError || audioRequest.isHttpError) break;
            }
            if (!audioRequest.isNetworkError && !audioRequest.isHttpError)
            {
                content = DownloadHandlerAudioClip.GetContent(audioRequest);
            }
            else
            {
                Utils.error(audioRequest.error);
            }
        }
        catch (System.Exception e)
        {
            Utils.error($"{e.Message}, {e.StackTrace}");
        }

        // content stays null unless the request finished without a network or HTTP error;
        // exceptions are logged, never rethrown.
        return content;
    }

}
