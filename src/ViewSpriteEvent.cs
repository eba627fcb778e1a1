/*
 * UnityEvent subclass passing an EView and a Sprite to listeners.
 */
using UnityEngine;
using UnityEngine.Events;

 public class ViewSpriteEvent : UnityEvent<EView,Sprite> { }
