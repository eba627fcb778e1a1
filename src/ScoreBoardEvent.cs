/*
 * UnityEvent subclass passing a string, a PoseLabel and a float to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreBoardEvent : UnityEvent<string, PoseLabel, float> { }
