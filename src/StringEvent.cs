/*
 * UnityEvent subclass whose listeners receive a single string argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class StringEvent : UnityEvent<string> { }
