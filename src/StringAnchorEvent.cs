/*
 * UnityEvent subclass passing two strings to listeners, in declared order.
 */
using UnityEngine;
using UnityEngine.Events;

public class StringAnchorEvent : UnityEvent<string ,string> { }
