// Plain stand-in of the Unity engine, which is not rebuilt: only the members that src/ and example/
// call, with Unity's names and shapes, and the engine's loop (Engine) for the start to drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Material { }

    public record struct Vector3(float x, float y, float z);

    public struct Quaternion
    {
        public Vector3 eulerAngles { get; set; }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class GameObject
    {
        readonly List<Component> components = new List<Component>();
        public GameObject() { transform = AddComponent<Transform>(); }
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) { activeSelf = value; }
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position { get; set; }
        public Vector3 eulerAngles { get; set; }
        /// <summary>
        /// Only adds this transform to the new parent's children. There is no getter, and an
        /// earlier parent keeps the child. In Unity, parent can be read and reparenting moves the
        /// child.
        /// </summary>
        public Transform parent { set { value.children.Add(this); } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Stays true once Play is called in this stub, whereas Unity's isPlaying turns false when
        /// the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        internal float clock;
        readonly List<(IEnumerator routine, float until)> routines = new List<(IEnumerator, float)>();

        // Runs the coroutine up to its first yield at once, as Unity does.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal void ResumeCoroutines()
        {
            var due = routines.FindAll(r => r.until <= clock);
            routines.RemoveAll(due.Contains);
            due.ForEach(r => StartCoroutine(r.routine));
        }
    }

    // The engine's loop: Awake and Start once, then each frame Update and the coroutines whose wait is over.
    public static class Engine
    {
        static void Send(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);

        public static void Load(MonoBehaviour behaviour)
        {
            Send(behaviour, "Awake");
            Send(behaviour, "Start");
        }

        public static void Frame(MonoBehaviour behaviour, float deltaTime)
        {
            behaviour.clock += deltaTime;
            Send(behaviour, "Update");
            behaviour.ResumeCoroutines();
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory for the run, unlike Unity, which saves them to disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var value) && value is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out var value) && value is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}
