/*
 * UnityEvent subclass whose listeners receive a single Sprite argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class SpriteEvent : UnityEvent<Sprite> { }
