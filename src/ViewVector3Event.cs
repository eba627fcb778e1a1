/*
 * UnityEvent subclass passing an EView and a Vector3 to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class ViewVector3Event : UnityEvent<EView, Vector3> { }
