// Stand-in for Unity's Material: holds its shader, property values, texture scale/offset, keywords and render
// queue. HasProperty follows the shader's declared properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A material: a shader plus the values set for its properties.</summary>
    public partial class Material : Object
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private Dictionary<string, Vector4> textureST = new Dictionary<string, Vector4>();
        private List<string> keywords = new List<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of <paramref name="source"/>: same shader, values, keywords, queue and name.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
            textureST = new Dictionary<string, Vector4>(source.textureST);
            keywords = new List<string>(source.keywords);
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }

        /// <summary>The draw order the material was given (2000 until set).</summary>
        public int renderQueue { get; set; } = 2000;

        public string[] shaderKeywords => keywords.ToArray();

        /// <summary>True when the shader declares the property.</summary>
        public bool HasProperty(string name) => shader != null && shader.HasProperty(name);

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword)) keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public void SetFloat(string name, float value) => values[name] = value;

        public float GetFloat(string name) => Get(name) is float f ? f : 0f;

        public void SetColor(string name, Color value) => values[name] = value;

        public Color GetColor(string name) => Get(name) is Color c ? c : Color.clear;

        public void SetTexture(string name, Texture value) => values[name] = new TextureSlot { Texture = value };

        public Texture GetTexture(string name) => (Get(name) as TextureSlot)?.Texture;

        public void SetTextureScale(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            textureST[name] = new Vector4(value.x, value.y, st.z, st.w);
        }

        public Vector2 GetTextureScale(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.x, st.y);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = GetST(name);
            textureST[name] = new Vector4(st.x, st.y, value.x, value.y);
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = GetST(name);
            return new Vector2(st.z, st.w);
        }

        /// <summary>The set value, else the shader's default, else null.</summary>
        private object Get(string name)
        {
            object v;
            if (name != null && values.TryGetValue(name, out v)) return v;
            if (shader != null && name != null && shader.Defaults.TryGetValue(name, out v))
                return shader.TextureProperties.Contains(name) ? new TextureSlot() : v;
            return null;
        }

        private Vector4 GetST(string name)
        {
            Vector4 st;
            return textureST.TryGetValue(name, out st) ? st : new Vector4(1f, 1f, 0f, 0f);
        }

        /// <summary>Boxes a texture reference (possibly null) so an unset texture differs from a float.</summary>
        private sealed class TextureSlot
        {
            public Texture Texture;
        }
    }
}
