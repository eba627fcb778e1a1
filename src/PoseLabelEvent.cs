/*
 * UnityEvent subclass whose listeners receive a single PoseLabel argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class PoseLabelEvent : UnityEvent<PoseLabel> { }
