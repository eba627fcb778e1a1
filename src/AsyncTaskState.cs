/*
 * Three states of an asynchronous task: running, failed, or succeeded.
 */
using UnityEngine;

public enum AsyncTaskState { Running, Failed, Succeed }
