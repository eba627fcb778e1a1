/*
 * Shows one or two pose hint videos. selectHint turns on the hint objects, and setVideo loads each
 * clip from Resources/Video by the PoseLabel's name; stopVideo stops both players and hides both
 * hints.
 */
using UnityEngine;
using UnityEngine.Video;

public class HintManager : MonoBehaviour
{
    public GameObject left_hint;
    public GameObject right_hint;
    public VideoPlayer left_video;
    public VideoPlayer right_video;

    void Start()
    {
        
    }

    public void selectHint(params PoseLabel[] labels)
    {
        Utils.log($"labels: {Utils.arrayToString(labels)}");
        int length = labels.Length;
        // A single label leaves right_hint as it was; any count other than one or two only logs an
        // error.
        if (length == 1)
        {
            left_hint.SetActive(true);
            setVideo(labels[0]);
        }
        else if (length == 2)
        {
            left_hint.SetActive(true);
            right_hint.SetActive(true);
            setVideo(labels[0], labels[1]);
        }
        else
        {
            Utils.error($"No video of {Utils.arrayToString(labels)}");
        }
    }

    public void setVideo(PoseLabel left = PoseLabel.None, PoseLabel right = PoseLabel.None)
    {
        if (left != PoseLabel.None)
        {
            Utils.log($"left: {left}");
            // Resources.Load gives null when no clip has that name, which clears the player's
            // clip.
            left_video.clip = Resources.Load<VideoClip>($"Video/{left}");
        }

        if (right != PoseLabel.None)
        {
            Utils.log($"right: {right}");
            right_video.clip = Resources.Load<VideoClip>($"Video/{right}");
        }
    }

    public void stopVideo()
    {
        left_video.Stop();
        right_video.Stop();
        left_hint.SetActive(false);
        right_hint.SetActive(false);
    }
}
