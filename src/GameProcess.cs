/*
 * Delegate types for coroutine game steps and string checks, plus game stage values.
 */
using System.Collections;
using System.Collections.Generic;




public delegate IEnumerator GameProcess(string anchor = "");

public delegate bool BoolDelegateString(string anchor);

/// <summary>
/// Story and Start are both 0, and Map and Game1 are both 1, so each pair compares equal.
/// </summary>
public enum GameStage { Story = 0, Map, Test = -1, Start = 0, Game1 = 1, Game2, Game3 }
