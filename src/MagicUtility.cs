using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Magic.Helpers
{
    public static class MagicUtility
    {
        /// <summary>
        /// Runs the action on the owner's coroutine once the condition holds, checking once a frame.
        /// </summary>
        public static Coroutine RunWhenTrue(MonoBehaviour owner, Action action, Func<bool> condition)
        {
            return owner.StartCoroutine(WaitThenRun(action, condition));
        }

        static IEnumerator WaitThenRun(Action action, Func<bool> condition)
        {
            while (!condition())
            {
                yield return null;
            }
            action();
        }

        /// <summary>
        /// Grows the list with empty entries up to size.
        /// </summary>
        public static void Resize<T>(List<T> list, int size)
        {
            while (list.Count < size)
            {
                list.Add(default(T));
            }
        }

        /// <summary>
        /// Adds the item unless the list holds it already.
        /// </summary>
        public static void AddUniqueList<T>(this List<T> list, T item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }
    }
}
