/*
 * UnityEvent subclass whose listeners receive a single int argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class IntegerEvent : UnityEvent<int> { }
