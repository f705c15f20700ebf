// Stands in for Unity's UnityEngine: objects, components, transforms and messages. Unity is the
// host engine and is not rebuilt here; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        public string name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Copies the object, its children and their components into the scene; fields that
        /// point inside the original point at the copy's own parts.</summary>
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = Copy((GameObject)original, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is object v && map.TryGetValue(v, out object mine))
                            f.SetValue(c, mine);
            return copy;
        }

        static GameObject Copy(GameObject o, Transform parent, Dictionary<object, object> map)
        {
            // The copy keeps the original's name, where Unity adds "(Clone)" to it.
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            map[o] = g;
            map[o.transform] = g.transform;
            g.transform.parent = parent;
            g.transform.localPosition = o.transform.localPosition;
            g.transform.localRotation = o.transform.localRotation;
            foreach (Component c in o.parts)
                if (!(c is Transform))
                    map[c] = g.Add((Component)c.MemberwiseClone());
            foreach (Transform kid in o.transform.kids)
                Copy(kid.gameObject, g.transform, map);
            return g;
        }

        /// <summary>Removes the object with its children at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            // Given a component, this stub marks its whole GameObject for removal, whereas Unity
            // removes only that component.
            Player.doomed[(obj as Component)?.gameObject ?? (GameObject)obj] = Player.time + t;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal List<Component> parts = new List<Component>();
        internal bool dead;

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
            Player.scene.Add(this);
        }

        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            parts.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)parts.Find(c => c is T);

        /// <summary>Calls the method of that name, private ones too, on each script of the object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool heard = false;
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>().ToList())
                heard |= Player.Call(b, methodName, value);
            if (!heard && options == SendMessageOptions.RequireReceiver)
                Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, whereas Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Player.scene.Where(g => !g.dead && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, null, options);
        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Camera camera => GetComponent<Camera>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Player.routines.Add(c);
            c.Next();
            return c;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform up;
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => up;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                up?.kids.Remove(this);
                up = value;
                value?.kids.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => up == null ? localPosition : up.position + up.rotation * localPosition;
            set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
        }

        public Quaternion rotation
        {
            get => up == null ? localRotation : up.rotation * localRotation;
            set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Transform GetChild(int index) => kids[index];
        /// <summary>
        /// Only a direct child's exact name is matched here, whereas Unity also accepts a path such
        /// as "a/b".
        /// </summary>
        public Transform Find(string name) => kids.Find(k => k.gameObject.name == name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }
}
