// Stands in for Unity's renderers, sprites, animator and audio: each keeps its state for the host to
// print. Unity is the host engine and is not rebuilt here; see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material { color = new Color(1, 1, 1, 1) };
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public float width;

        public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public void SetWidth(float start, float end) => width = start;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> flags;

        public void SetBool(string name, bool value) => (flags ??= new Dictionary<string, bool>())[name] = value;
        public bool GetBool(string name) => flags != null && flags.TryGetValue(name, out bool v) && v;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The sources played since the host last cleared the list.</summary>
        public static List<AudioSource> played = new List<AudioSource>();

        public void Play() => played.Add(this);
    }
}
