/*
 * Byte-array helpers that format each byte as hex text and write integers into a buffer low byte
 * first; Session uses the ushort form to put the opcode in front of each outgoing message.
 */
using System.Text;

namespace ETModel
{
	public static class ByteHelper
	{
		/// <summary>
		/// Appends each byte with the given format string, so "X2" turns {0x0A, 0xFF} into "0AFF";
		/// an empty array gives an empty string.
		/// </summary>
		public static string ToHex(this byte[] bytes, string format)
		{
			var result = new StringBuilder();
			foreach (byte b in bytes)
			{
				result.Append(b.ToString(format));
			}

			return result.ToString();
		}

		/// <summary>
		/// Writes four bytes, least significant first: 0x12345678 at offset 0 gives 78 56 34 12.
		/// The caller must leave room up to offset + 3.
		/// </summary>
		public static void WriteTo(this byte[] bytes, int offset, int num)
		{
			bytes[offset] = (byte)(num & 0xff);
			bytes[offset + 1] = (byte)((num & 0xff00) >> 8);
			bytes[offset + 2] = (byte)((num & 0xff0000) >> 16);
			bytes[offset + 3] = (byte)((num & 0xff000000L) >> 24);
		}

		public static void WriteTo(this byte[] bytes, int offset, byte num)
		{
			bytes[offset] = num;
		}

        /// <summary>
        /// Uses the same low-byte-first order over two bytes.
        /// </summary>
        public static void WriteTo(this byte[] bytes, int offset, short num)
        {
            bytes[offset] = (byte)(num & 0xff);
            bytes[offset + 1] = (byte)((num & 0xff00) >> 8);
        }

        public static void WriteTo(this byte[] bytes, int offset, ushort num)
        {
            bytes[offset] = (byte)(num & 0xff);
            bytes[offset + 1] = (byte)((num & 0xff00) >> 8);
        }
    }
}
