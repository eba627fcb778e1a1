/*
 * Holds per-bone positions and rotations; contain checks only skeletons, and both getters index
 * directly, so a missing bone throws, and a default struct has both dictionaries null.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Posture {

    public Dictionary<HumanBodyBones, Vector3> skeletons;
    public Dictionary<HumanBodyBones, Vector3> rotations;

    public bool contain(HumanBodyBones bone){
        return skeletons.ContainsKey(bone);
    }

    public Vector3 getBonePosition(HumanBodyBones bone){
        return skeletons[bone];
    }

    public Vector3 getBoneRotation(HumanBodyBones bone){
        return rotations[bone];
    }
}
