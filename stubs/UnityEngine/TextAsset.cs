// Stand-in for Unity's TextAsset: a block of bytes readable as UTF-8 text.
using System.Text;

namespace UnityEngine
{
    /// <summary>A text or binary file asset.</summary>
    public partial class TextAsset : Object
    {
        private readonly byte[] content;

        public TextAsset(byte[] bytes)
        {
            content = bytes;
        }

        public byte[] bytes => content;

        /// <summary>The bytes as UTF-8 text.</summary>
        public string text => Encoding.UTF8.GetString(content);
    }
}
