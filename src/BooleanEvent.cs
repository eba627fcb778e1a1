/*
 * UnityEvent subclass whose listeners receive a single bool argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class BooleanEvent : UnityEvent<bool> { }
