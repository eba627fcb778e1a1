using UnityEngine;


public interface GestureManagerInterface
{
    // returns the gestures to be detected
    int[] GetNeededJointIndexes(KinectManager manager);

    // checks for gesture
    void CheckForGesture(long userId, ref KinectGestures.GestureData gestureData, float timestamp, ref Vector3[] jointsPos, ref bool[] jointsTracked);
}
