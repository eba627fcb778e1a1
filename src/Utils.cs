using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Shared helpers of the game's scripts: logging tagged with the calling class and method, list
/// and array printing in the "[a, b, c]" form, small math and collection helpers.
/// </summary>
public static class Utils
{
    private static readonly System.Random random = new System.Random();

    /// <summary>
    /// "[ClassName] method | message"; without a message, "[ClassName] method" marks entry into
    /// the method. The class is the caller's file name up to its first dot
    /// (ChoiceGame.MemoryStrategy.cs gives ChoiceGame).
    /// </summary>
    private static string tag(string message, string file_path, string member_name)
    {
        string class_name = Path.GetFileName(file_path).Split('.')[0];
        string prefix = $"[{class_name}] {member_name}";
        return string.IsNullOrEmpty(message) ? prefix : $"{prefix} | {message}";
    }

    public static void log(string message = "", [CallerFilePath] string file_path = "", [CallerMemberName] string member_name = "")
    {
        Debug.Log(tag(message, file_path, member_name));
    }

    public static void warn(string message = "", [CallerFilePath] string file_path = "", [CallerMemberName] string member_name = "")
    {
        Debug.LogWarning(tag(message, file_path, member_name));
    }

    public static void error(string message = "", [CallerFilePath] string file_path = "", [CallerMemberName] string member_name = "")
    {
        Debug.LogError(tag(message, file_path, member_name));
    }

    public static string listToString<T>(List<T> list)
    {
        return "[" + string.Join(", ", list) + "]";
    }

    /// <summary>Nested lists: "[[a, b], [c]]".</summary>
    public static string listToString2<T>(List<List<T>> lists)
    {
        return "[" + string.Join(", ", lists.Select(list => listToString(list))) + "]";
    }

    public static string arrayToString<T>(T[] array)
    {
        return "[" + string.Join(", ", array) + "]";
    }

    /// <summary>"(x, y, z)" with each component to the given number of decimals.</summary>
    public static string vector3ToString(Vector3 vector, int decimals)
    {
        string format = "F" + decimals;
        return $"({vector.x.ToString(format)}, {vector.y.ToString(format)}, {vector.z.ToString(format)})";
    }

    /// <summary>Cotangent of an angle given in degrees.</summary>
    public static float cot(float degrees)
    {
        return (float)(1.0 / Math.Tan(degrees * Math.PI / 180.0));
    }

    /// <summary>The text of the enum member's [Description] attribute.</summary>
    public static string getDescription_<T>(T value) where T : Enum
    {
        var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
            typeof(T).GetField(value.ToString()), typeof(DescriptionAttribute));
        return attribute.Description;
    }

    public static List<T> initList<T>(int n, T value)
    {
        return Enumerable.Repeat(value, n).ToList();
    }

    /// <summary>The integers of [start, end).</summary>
    public static int[] rangeArray(int start, int end)
    {
        return Enumerable.Range(start, end - start).ToArray();
    }

    /// <summary>A shuffled copy (Fisher-Yates); the given array is left as it was.</summary>
    public static T[] shuffleArray<T>(T[] array)
    {
        T[] shuffled = (T[])array.Clone();
        for (int i = shuffled.Length - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T temp = shuffled[i];
            shuffled[i] = shuffled[j];
            shuffled[j] = temp;
        }
        return shuffled;
    }

    public static List<T> shuffleList<T>(List<T> list)
    {
        return shuffleArray(list.ToArray()).ToList();
    }

    /// <summary>A coroutine that waits the given number of seconds.</summary>
    public static IEnumerator timeBuffer(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}

/// <summary>The "text".log() form of Utils.log.</summary>
public static class UtilsExtension
{
    public static void log(this string message, [CallerFilePath] string file_path = "", [CallerMemberName] string member_name = "")
    {
        Utils.log(message, file_path, member_name);
    }
}
