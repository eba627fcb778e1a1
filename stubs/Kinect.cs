/*
 * Stands in for the Kinect v2 asset: KinectManager and KinectGestures.GestureData, only what the
 * game's interfaces and View touch. There is no sensor: the user map and colour map are the flags
 * View switches.
 */
using UnityEngine;

public class KinectManager : MonoBehaviour
{
    public bool displayUserMap;
    public bool displayColorMap;
}

public class KinectGestures
{
    public struct GestureData
    {
    }
}
