/*
 * Names the measured body slices and holds one slice's measurement: whether it is valid, its
 * diameter, point counts, and start and end points in depth, color and Kinect space.
 */
using UnityEngine;

public enum BodySlice {
    HEIGHT,
    WIDTH,

    TORSO_1,
    TORSO_2,
    TORSO_3,
    TORSO_4,

    /// <summary>
    /// COUNT equals 6, the number of slice names before it.
    /// </summary>
    COUNT
};


public struct BodySliceData {
    public bool            isSliceValid;
    public float           diameter;
    public int             depthPointsLength;
    public int             colorPointsLength;
    public Vector2         startDepthPoint;
    public Vector2         endDepthPoint;
    public Vector2         startColorPoint;
    public Vector2         endColorPoint;
    public Vector3         startKinectPoint;  // size of startDepthPoint & startColorPoint are the same.
    public Vector3         endKinectPoint;
}
