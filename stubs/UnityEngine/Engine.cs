// Stand-in for the Unity engine, which can't be had on these machines: its frame loop, kept small.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly HashSet<string> keys = new HashSet<string>();
        static readonly List<MonoBehaviour> added = new List<MonoBehaviour>();
        static readonly List<(IEnumerator routine, int frame, float resume)> routines = new List<(IEnumerator, int, float)>();
        static readonly Dictionary<FieldInfo, object> startValues = new Dictionary<FieldInfo, object>();
        static int frame;
        static float time;

        // Gives a new component the values that Unity's loader gives the fields it serializes.
        internal static void Load(Component component)
        {
            Type type = component.GetType();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                startValues.TryAdd(field, field.GetValue(null));
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null)
                {
                    if (field.FieldType == typeof(string))
                        field.SetValue(component, "");
                    else if (field.FieldType.IsDefined(typeof(SerializableAttribute)))
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            if (component is MonoBehaviour behaviour)
                added.Add(behaviour);
        }

        // Presses a key for the next frame.
        public static void PressKey(string key) => keys.Add(key);

        // Empties the world, and gives the scripts' static fields their start values, as Unity's reload between two plays.
        public static void Reset()
        {
            world.Clear();
            keys.Clear();
            added.Clear();
            routines.Clear();
            foreach (KeyValuePair<FieldInfo, object> start in startValues)
                start.Key.SetValue(null, start.Value);
            Time.timeScale = 1f;
        }

        // Runs one frame that lasts the given seconds of real time.
        public static void Frame(float seconds)
        {
            frame++;
            time += seconds * Time.timeScale;
            MonoBehaviour[] starting = added.ToArray();
            added.Clear();
            // Awake and Start run in the next frame here, while Unity calls Awake inside
            // AddComponent.
            foreach (MonoBehaviour behaviour in starting)
                Call(behaviour, "Awake");
            foreach (MonoBehaviour behaviour in starting)
                Call(behaviour, "Start");
            // Only the object's own activeSelf is checked, where Unity also needs every parent
            // active.
            foreach (GameObject gameObject in world.ToArray())
                foreach (Component component in gameObject.components.ToArray())
                    if (gameObject.activeSelf && component is MonoBehaviour behaviour && behaviour.enabled)
                        Call(behaviour, "Update");
            foreach (var waiting in routines.ToArray())
            {
                if (waiting.frame < frame && time >= waiting.resume)
                {
                    routines.Remove(waiting);
                    Run(waiting.routine);
                }
            }
            keys.Clear();
        }

        // Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for that much game time.
        internal static void Run(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                    routines.Add((routine, frame, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
            catch (Exception error)
            {
                Debug.LogError(error);
            }
        }

        static void Call(MonoBehaviour behaviour, string message)
        {
            if (!world.Contains(behaviour.gameObject))
                return;
            try
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                    ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception error)
            {
                Debug.LogError(error);
            }
        }
    }
}
