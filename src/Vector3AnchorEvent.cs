/*
 * UnityEvent subclass passing a string and a Vector3 to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class Vector3AnchorEvent : UnityEvent<string, Vector3> { }
