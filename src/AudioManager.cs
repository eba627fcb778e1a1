using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's sounds, one AudioSource per channel: channel 0 carries the background music,
/// channel 1 the feedback sounds. Volumes are given as 1..100. A null clip plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const int n_channel = 2;
    private AudioSource[] sources;

    private void Awake()
    {
        sources = new AudioSource[n_channel];
        for (int i = 0; i < n_channel; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
        }
    }

    private void playClip(AudioClip clip, int channel, bool loop)
    {
        AudioSource source = sources[channel];
        source.Stop();
        source.clip = clip;
        source.loop = loop;
        if (clip != null)
        {
            source.Play();
        }
    }

    public void playOnLoop(AudioClip clip, int channel = 0)
    {
        playClip(clip, channel, true);
    }

    public void play(AudioClip clip, int channel = 1)
    {
        playClip(clip, channel, false);
    }

    public void stop(int channel = 1)
    {
        sources[channel].Stop();
    }

    public void modifyVolumn(float volumn, int channel = 1)
    {
        sources[channel].volume = volumn / 100f;
    }

    /// <summary>Lowers the channel's volume by step each frame until silent, then stops it.</summary>
    public void fadeOut(int channel = 1, float step = 0.1f)
    {
        StartCoroutine(fadeOutCoroutine(sources[channel], step));
    }

    private IEnumerator fadeOutCoroutine(AudioSource source, float step)
    {
        while (source.volume > 0)
        {
            source.volume = System.Math.Max(0f, source.volume - step);
            yield return null;
        }
        source.Stop();
    }
}
