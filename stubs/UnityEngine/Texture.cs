// Stand-in for Unity's Texture and Texture2D: a real pixel array with its size; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
    /// <summary>Base of textures: a size.</summary>
    public partial class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    /// <summary>A 2D texture whose pixels are kept in memory, row by row from the bottom-left.</summary>
    public partial class Texture2D : Texture
    {
        private static Texture2D white;
        private Color[] pixels;

        /// <summary>A texture of the given size, every pixel white.</summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>The shared 4x4 white texture.</summary>
        public static Texture2D whiteTexture => white ?? (white = new Texture2D(4, 4) { name = "UnityWhite" });

        /// <summary>A copy of every pixel, row by row from the bottom-left.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, pixels, pixels.Length);
        }

        protected internal override Object CloneObject()
        {
            Texture2D copy = (Texture2D)base.CloneObject();
            copy.pixels = (Color[])pixels.Clone();
            return copy;
        }
    }
}
