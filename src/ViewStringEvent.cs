/*
 * UnityEvent subclass passing an EView and a string to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class ViewStringEvent : UnityEvent<EView, string> { }
