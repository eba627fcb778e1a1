/*
 * UnityEvent subclass whose listeners receive a single Pose argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoseEvent : UnityEvent<Pose> { }
