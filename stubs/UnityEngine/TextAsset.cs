// Stand-in for Unity's TextAsset: a named block of bytes readable as UTF-8 text.
using System.Text;

namespace UnityEngine
{
    /// <summary>A text or binary file asset.</summary>
    public partial class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset(string text)
        {
            content = Encoding.UTF8.GetBytes(text ?? "");
        }

        public TextAsset(byte[] bytes)
        {
            content = bytes ?? new byte[0];
        }

        /// <summary>A copy of the raw bytes.</summary>
        public byte[] bytes => (byte[])content.Clone();

        /// <summary>The bytes as UTF-8 text (a leading byte-order mark dropped).</summary>
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(content);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
    }
}
