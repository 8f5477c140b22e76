using System.IO;
using Google.Protobuf;

namespace ETModel
{
	/// <summary>
	/// Writes and reads the protobuf body of a packet (Google.Protobuf messages).
	/// </summary>
	public class ProtobufPacker
	{
		/// <summary>
		/// Writes the message at the stream's position.
		/// </summary>
		public void SerializeTo(object message, MemoryStream stream)
		{
			((IMessage) message).WriteTo(stream);
		}

		/// <summary>
		/// Reads from the stream's position to its end into a new message of the prototype's type,
		/// so a prototype shared per opcode never gathers fields from earlier messages.
		/// </summary>
		public object DeserializeFrom(object prototype, MemoryStream stream)
		{
			return ((IMessage) prototype).Descriptor.Parser.ParseFrom(stream);
		}
	}
}
