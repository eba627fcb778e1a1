/*
 * UnityEvent subclass passing a GameType and a string to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameLevelEvent : UnityEvent<GameType,string> { }
