// Stand-in for Unity's Shader: a named shader that declares properties (with defaults) and draws nothing.
// Shader.Find knows the shader names the game's scripts ask for or compare against.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader known by name; it declares the material properties a Material may hold.</summary>
    public partial class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = BuildTable();

        /// <summary>Declared properties and their defaults (float, Color, or null for a texture).</summary>
        internal readonly Dictionary<string, object> Defaults = new Dictionary<string, object>();

        /// <summary>Texture properties among <see cref="Defaults"/>.</summary>
        internal readonly HashSet<string> TextureProperties = new HashSet<string>();

        /// <summary>Queue a material of this shader draws in unless it sets its own.</summary>
        internal int RenderQueue = 2000;

        private Shader(string name, bool supported)
        {
            this.name = name;
            isSupported = supported;
        }

        public bool isSupported { get; }

        /// <summary>The shader of that name, or null when the build has no such shader.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            return name != null && known.TryGetValue(name, out shader) ? shader : null;
        }

        internal bool HasProperty(string property) => property != null && Defaults.ContainsKey(property);

        private Shader Tex(params string[] names)
        {
            foreach (string n in names)
            {
                Defaults[n] = null;
                TextureProperties.Add(n);
            }
            return this;
        }

        private Shader Col(string n, Color c)
        {
            Defaults[n] = c;
            return this;
        }

        private Shader Num(string n, float f)
        {
            Defaults[n] = f;
            return this;
        }

        private Shader Queue(int queue)
        {
            RenderQueue = queue;
            return this;
        }

        /// <summary>URP surface properties: surface type, blend enum and factors, depth write and culling.</summary>
        private Shader UrpSurface()
        {
            return Num("_Surface", 0f).Num("_Blend", 0f).Num("_SrcBlend", 1f).Num("_DstBlend", 0f)
                .Num("_SrcBlendAlpha", 1f).Num("_DstBlendAlpha", 0f).Num("_ZWrite", 1f).Num("_Cull", 2f).Num("_Cutoff", 0.5f);
        }

        private static Dictionary<string, Shader> BuildTable()
        {
            var t = new Dictionary<string, Shader>();
            void Add(Shader s) => t[s.name] = s;

            Color white = new Color(1f, 1f, 1f, 1f);
            Color black = new Color(0f, 0f, 0f, 1f);
            Color grey = new Color(0.5f, 0.5f, 0.5f, 0.5f);

            Add(new Shader("Universal Render Pipeline/Particles/Unlit", true).Tex("_BaseMap", "_MainTex", "_EmissionMap")
                .Col("_BaseColor", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Universal Render Pipeline/Particles/Simple Lit", true).Tex("_BaseMap", "_MainTex", "_EmissionMap")
                .Col("_BaseColor", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Universal Render Pipeline/Lit", true).Tex("_BaseMap", "_MainTex", "_EmissionMap")
                .Col("_BaseColor", white).Col("_Color", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Universal Render Pipeline/Unlit", true).Tex("_BaseMap", "_MainTex")
                .Col("_BaseColor", white).UrpSurface());
            Add(new Shader("Shader Graphs/_AlphaTest", true).Tex("_BaseMap").Num("_AlphaScale", 1f).Queue(2450));
            Add(new Shader("ShadowSystem/ReplacementShadow", true));
            Add(new Shader("Hidden/InternalErrorShader", true));
            // Built-in particle shaders that effect materials made for the old pipeline still name.
            foreach (string legacy in new[] { "Additive", "Alpha Blended", "Alpha Blended Premultiply", "Multiply" })
            {
                Add(new Shader("Legacy Shaders/Particles/" + legacy, true).Tex("_MainTex").Col("_TintColor", grey).Queue(3000));
            }
            Add(new Shader("Mobile/Particles/Additive", true).Tex("_MainTex").Queue(3000));
            Add(new Shader("Mobile/Particles/Alpha Blended", true).Tex("_MainTex").Queue(3000));
            return t;
        }
    }
}
