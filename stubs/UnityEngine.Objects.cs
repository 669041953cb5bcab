// Stand-in for the Unity engine, not the engine: objects, components, scriptable objects and
// coroutines, run as Unity runs scripts. The host (the example or the tests) plays the engine's part
// through EngineLoop: each RunFrame is one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null);
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine at once up to its first yield, then once a frame as it asks.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Step();
            EngineLoop.Add(coroutine);
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = Activator.CreateInstance<T>();
            instance.name = typeof(T).Name;
            EngineLoop.SendMessage(instance, "Awake");
            return instance;
        }
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Awake then OnEnable run at once; Start runs in the next frame, before the first Update.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            component.name = name;
            EngineLoop.Add(component as MonoBehaviour);
            EngineLoop.SendMessage(component, "Awake");
            EngineLoop.SendMessage(component, "OnEnable");
            return component;
        }
    }

    /// <summary>
    /// Yield it from a coroutine to wait until the routine has ended.
    /// </summary>
    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        Coroutine waitFor;
        int resumeFrame;

        internal bool Done { get; private set; }

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal bool Ready => waitFor != null ? waitFor.Done : resumeFrame <= Time.frameCount;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    Done = true;
                    return;
                }
            }
            catch (Exception exception)
            {
                Done = true;
                Debug.LogException(exception);
                return;
            }
            waitFor = routine.Current as Coroutine;
            resumeFrame = Time.frameCount + 1;
        }
    }

    /// <summary>
    /// Host side: the engine's player loop.
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// One frame: Start for the scripts that have not started, Update, then every running
        /// coroutine that is due.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            MonoBehaviour[] scripts = behaviours.ToArray();
            foreach (MonoBehaviour script in scripts)
            {
                if (started.Add(script))
                {
                    SendMessage(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                SendMessage(script, "Update");
            }
            bool resumed = true;
            while (resumed)
            {
                resumed = false;
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    if (!coroutine.Done && coroutine.Ready)
                    {
                        coroutine.Step();
                        resumed = true;
                    }
                }
                coroutines.RemoveAll(coroutine => coroutine.Done);
            }
        }

        /// <summary>
        /// Unloads every script and coroutine, as when the play session ends.
        /// </summary>
        public static void Reset()
        {
            behaviours.Clear();
            started.Clear();
            coroutines.Clear();
        }

        internal static void Add(MonoBehaviour script)
        {
            if (script != null)
            {
                behaviours.Add(script);
            }
        }

        internal static void Add(Coroutine coroutine)
        {
            if (!coroutine.Done)
            {
                coroutines.Add(coroutine);
            }
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or private, as Unity's messages do;
        /// an exception is logged.
        /// </summary>
        internal static void SendMessage(object target, string message)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(target, null);
                    }
                    catch (TargetInvocationException exception)
                    {
                        Debug.LogException(exception.InnerException);
                    }
                    return;
                }
            }
        }
    }
}
