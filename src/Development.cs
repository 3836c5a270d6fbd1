/*
 * Debug helpers that write an array to the Unity log as its elements, each followed by a
 * semicolon, inside brackets, and that format the current UTC time to the millisecond.
 */
using System;
using UnityEngine;

public static class Development
{
    public static void LogArray(Vector3[] arr)
    {
        string str = "[";
        // {1, 2} logs "[1;2;]", an empty array logs "[]", and a null array throws when Length is
        // read.
        for (int i = 0; i < arr.Length; i++)
            str += arr[i] + ";";
        str += "]";
        Debug.Log(str);
    }

    public static void LogArray(float[] arr)
    {
        string str = "[";
        for (int i = 0; i < arr.Length; i++)
            str += arr[i] + ";";
        str += "]";
        Debug.Log(str);
    }

    public static void LogArray(int[] arr)
    {
        string str = "[";
        for (int i = 0; i < arr.Length; i++)
            str += arr[i] + ";";
        str += "]";
        Debug.Log(str);
    }

    public static void LogArray(string message, int[] arr)
    {
        string str = message + " [";
        for (int i = 0; i < arr.Length; i++)
            str += arr[i] + ";";
        str += "]";
        Debug.Log(str);
    }
    public static string ReportTime()
    {
        // Gives for example "14:03:09.250", with no date part.
        return DateTime.UtcNow.ToString("HH:mm:ss.fff");
    }
}
