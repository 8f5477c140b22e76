// Stand-in for Unity's Texture and Texture2D: a real pixel array with its size; nothing is uploaded or drawn.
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
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }

        /// <summary>The shared 4x4 white texture.</summary>
        public static Texture2D whiteTexture => white ?? (white = new Texture2D(4, 4) { name = "white" });

        /// <summary>A copy of every pixel, row by row from the bottom-left.</summary>
        public Color[] GetPixels() => (Color[])pixels.Clone();

        /// <summary>Replaces every pixel (a host drawing the picture; <paramref name="colors"/> holds width*height of them).</summary>
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
    }
}
