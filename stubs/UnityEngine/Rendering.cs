// Stand-in for the Unity engine (UnityEngine): Renderer, Material, Texture and RenderTexture; they keep values, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled = true;
        // Set by the host's part: nothing is drawn, so nothing becomes visible by itself.
        public bool isVisible;

        public Material[] materials { get => mats ??= new[] { new Material() }; set => mats = value; }
        public Material material { get => materials[0]; set => materials[0] = value; }
        /// <summary>
        /// Both material and sharedMaterial return the same first array entry here, whereas Unity's
        /// material getter makes and returns a renderer-owned copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get => materials[0]; set => materials[0] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class RenderTexture : Texture
    {
        bool created;
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public bool IsCreated() => created;
    }
}
