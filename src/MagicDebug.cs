/*
 * Passes error messages and exceptions, with an optional context object, straight to Unity's Debug
 * log.
 */
using System;
using UnityEngine;

namespace Magic.Helpers
{
    public static class MagicDebug
    {
        public static void DebugLogError(string message, UnityEngine.Object context = null)
        {
            Debug.LogError(message, context);
        }

        public static void DebugLogException(Exception exception, UnityEngine.Object context = null)
        {
            Debug.LogException(exception, context);
        }
    }
}
