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

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>True: every shader <see cref="Find"/> knows is in the build and runs.</summary>
        public bool isSupported => true;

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

        /// <summary>URP surface properties: surface type, blend enum and factors, depth write and culling.</summary>
        private Shader UrpSurface()
        {
            return Num("_Surface", 0f).Num("_Blend", 0f).Num("_SrcBlend", 1f).Num("_DstBlend", 0f)
                .Num("_SrcBlendAlpha", 1f).Num("_DstBlendAlpha", 0f).Num("_ZWrite", 1f).Num("_Cull", 2f);
        }

        private static Dictionary<string, Shader> BuildTable()
        {
            var t = new Dictionary<string, Shader>();
            void Add(Shader s) => t[s.name] = s;

            Color white = new Color(1f, 1f, 1f, 1f);
            Color black = new Color(0f, 0f, 0f, 1f);

            Add(new Shader("Universal Render Pipeline/Particles/Unlit").Tex("_BaseMap", "_MainTex")
                .Col("_BaseColor", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Universal Render Pipeline/Particles/Simple Lit").Tex("_BaseMap", "_MainTex")
                .Col("_BaseColor", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Universal Render Pipeline/Lit").Tex("_BaseMap", "_MainTex")
                .Col("_BaseColor", white).Col("_Color", white).Col("_EmissionColor", black).UrpSurface());
            Add(new Shader("Shader Graphs/_AlphaTest").Tex("_BaseMap").Num("_AlphaScale", 1f));
            Add(new Shader("ShadowSystem/ReplacementShadow"));
            Add(new Shader("Hidden/InternalErrorShader"));
            return t;
        }
    }
}
