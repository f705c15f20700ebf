// Stands in for Unity's player: the frame loop, coroutines, time, input, levels and PlayerPrefs.
// Unity is the host engine and is not rebuilt here; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The scene and the frame loop; host/ registers the levels and plays the frames.</summary>
    public static class Player
    {
        public static List<GameObject> scene = new List<GameObject>();
        internal static List<(string name, Action build)> levels = new List<(string, Action)>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static Dictionary<GameObject, double> doomed = new Dictionary<GameObject, double>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static int frame, pending = -1;
        public static int loads;
        internal static double time;

        public static void AddLevel(string name, Action build) => levels.Add((name, build));

        /// <summary>Keeps a built object and its children out of the scene, as a prefab asset.</summary>
        public static GameObject Asset(GameObject root)
        {
            scene.Remove(root);
            foreach (Transform kid in root.transform.kids)
                Asset(kid.gameObject);
            return root;
        }

        internal static bool Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length > 1)
                return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
            return true;
        }

        /// <summary>The components of the scene's live objects, of the given type.</summary>
        internal static List<T> Live<T>() => scene.Where(g => !g.dead).SelectMany(g => g.parts).OfType<T>().ToList();

        /// <summary>Plays one frame of the given length in seconds.</summary>
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            for (List<MonoBehaviour> fresh; (fresh = Live<MonoBehaviour>().FindAll(b => !b.started)).Count > 0;)
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
                if (b.enabled)
                    Call(b, "Update", null);
            foreach (Coroutine c in routines.ToList())
                if (c.owner.gameObject.dead)
                    routines.Remove(c);
                else if (frame > c.frame && time >= c.at)
                    c.Next();
            var boxes = Live<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if (boxes[i].Overlaps(boxes[j]) && now.Add((boxes[i], boxes[j])) && !touching.Contains((boxes[i], boxes[j])))
                    {
                        boxes[i].gameObject.SendMessage("OnTriggerEnter", boxes[j], SendMessageOptions.DontRequireReceiver);
                        boxes[j].gameObject.SendMessage("OnTriggerEnter", boxes[i], SendMessageOptions.DontRequireReceiver);
                    }
            touching = now;
            foreach (var d in doomed.ToList())
                if (time >= d.Value)
                {
                    doomed.Remove(d.Key);
                    Kill(d.Key);
                }
            scene.RemoveAll(g => g.dead);
            if (pending >= 0)
                Load(pending);
        }

        /// <summary>The scene's objects and coroutines go, and the level registered under that index is built.</summary>
        public static void Load(int level)
        {
            scene.Clear();
            routines.Clear();
            doomed.Clear();
            touching.Clear();
            pending = -1;
            loads++;
            Application.loadedLevel = level;
            levels[level].build();
        }

        static void Kill(GameObject g)
        {
            g.dead = true;
            foreach (Transform kid in g.transform.kids)
                Kill(kid.gameObject);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double at;

        /// <summary>Runs the routine to its next yield: WaitForSeconds waits in game time, anything else a frame.</summary>
        internal void Next()
        {
            if (!routine.MoveNext())
            {
                Player.routines.Remove(this);
                return;
            }
            frame = Player.frame;
            at = routine.Current is WaitForSeconds w ? Player.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { R, Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>What the finger and the keys do this frame, as the host sets it.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled, fire1;
        public static int touchCount;
        public static Touch touch;
        public static Vector3 mousePosition;
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// The index is ignored and the one stored touch is always returned, unlike Unity, which
        /// returns the touch at that index.
        /// </summary>
        public static Touch GetTouch(int index) => touch;
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && fire1;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// This is true on every frame the key is in the set, unlike Unity, which gives true only
        /// on the frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public enum RuntimePlatform { Android }
    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName => Player.levels[loadedLevel].name;
        /// <summary>
        /// This is always Android, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// The language is read from the LANG environment variable, not from the operating system
        /// as in Unity.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

        /// <summary>Loads the level at the end of the frame.</summary>
        public static void LoadLevel(int index) => Player.pending = index;
        public static void LoadLevel(string name) => Player.pending = Player.levels.FindIndex(l => l.name == name);
    }

    /// <summary>Keeps its values in a small file, across runs.</summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Load() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Load().TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            var all = Load();
            all[key] = value;
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }
}
