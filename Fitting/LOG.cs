/*
 * Static helpers that write timestamped, source-tagged messages to the Unity console as logs or
 * errors.
 */
using System;

using UnityEngine;

public class LOG
{
    public static void LogToClient(string cla, string message)
    {
        Debug.Log(System.DateTime.Now+" ["+cla+"]:"+message);
    }
    public static void LogToError(string cla, string message)
    {
        Debug.LogError(System.DateTime.Now + "[" + cla + "]:" + message);
    }
}
