/*
 * UnityEvent subclass passing a string and a Sprite to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpriteAnchorEvent : UnityEvent<string ,Sprite> { }
