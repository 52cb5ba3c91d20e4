/*
 * The project's log: messages, coloured messages (rich-text colour tags), warnings, errors and
 * exceptions, written to Unity's Debug log.
 */
using System;
using UnityEngine;

public static class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void Log(string message, Color color)
    {
        Debug.Log(message.ColorizeString(color));
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception exception)
    {
        Debug.LogException(exception);
    }
}
