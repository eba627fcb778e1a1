/*
 * UnityEvent subclass passing a string and a list of strings to listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class ListStringAnchorEvent : UnityEvent<string,List<string>> { }
