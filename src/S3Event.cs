/*
 * UnityEvent subclass passing three strings to listeners, in declared order.
 */
using UnityEngine;
using UnityEngine.Events;

public class S3Event : UnityEvent<string, string, string> { }
