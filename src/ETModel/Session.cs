/*
 * Wraps one NetChannel and frames messages as a 2-byte opcode followed by the protobuf body. Awake
 * hooks the channel's read and error callbacks. Reads whose opcode is above 20000 go raw to the
 * hotfix callback. Other reads are decoded into the response prototype and passed to
 * NetworkComponent.Dispatch. Decode failures and channel errors both end in
 * NetworkComponent.Remove, which disposes the session. Four opcodes are logged on send and
 * receive, with field 92 peeked on receive.
 */
using System;
using System.Net;
using System.IO;
using Google.Protobuf;
using UnityEngine;

namespace ETModel
{
	public class Session: Entity, IAwake<NetChannel>
	{
		private static int RpcId { get; set; }

		private NetChannel channel;

		public NetChannel Channel
		{
			get
			{
				return this.channel;
			}
		}

		public int Error
		{
			get
			{
				return this.channel.Error;
			}
			set
			{
				this.channel.Error = value;
			}
		}

		public bool IsConnected
		{
			get
			{
				// Returns false, instead of throwing, while no channel is set or after the channel
				// is disposed.
				return this.channel != null && !this.channel.IsDisposed && this.channel.IsConnected;
			}
		}

		public void Awake(NetChannel channel)
		{
			this.channel = channel;

			// A channel error removes and disposes this session through NetworkComponent, and each
			// read goes to OnRead.
			this.channel.ErrorCallback += this.NetworkRemove;
			this.channel.ReadCallback += this.OnRead;
		}

		public void NetworkRemove(NetChannel nc, int error)
		{
			NetworkComponent.Instance.Remove(this.Id);
		}

		public override void Dispose()
		{
			if (this.IsDisposed)
				return;
			NetworkComponent.Instance.Remove(this.Id);
			base.Dispose();
			this.channel.Dispose();
		}

		public void Start()
		{
			this.channel.Start();
		}

		public IPEndPoint RemoteAddress
		{
			get
			{
				return this.channel.RemoteAddress;
			}
		}

		public MemoryStream Stream
		{
			get
			{
				return this.channel.Stream;
			}
		}

		public void OnRead(MemoryStream memoryStream)
		{
			// Exceptions from Run are logged and do not reach the channel's read callback.
			try
			{
				this.Run(memoryStream);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}
		}

		private void Run(MemoryStream memoryStream)
		{
			// The opcode is read straight from buffer bytes 0 and 1. The position moves past them,
			// so the packer or hotfix callback reads only the body.
			memoryStream.Seek(2L, SeekOrigin.Begin);
			ushort opcode = BitConverter.ToUInt16(memoryStream.GetBuffer(), 0);
			object message;
			try
			{
				if (opcode == 22000 || opcode == 22001 || opcode == 22050 || opcode == 22051)
				{
					int fieldVal = PeekProtobufInt32Field(memoryStream, 92);
					Debug.Log($"[ENTER-DIAG][RECV] opcode={opcode} remote={RemoteAddress} ErrorField92={fieldVal} " +
							  "(Error=-1 means field absent/0)");
					// Puts the position back at the body start after the peek.
					memoryStream.Seek(2L, SeekOrigin.Begin);
				}

				// Hotfix messages are handed over raw, with the stream at the body, and they skip
				// Dispatch.
				if (opcode > 20000)  // 热更层消息
				{
					GetComponent<HotfixMessageComponent>().MessageCallback(this, opcode, memoryStream);
					return;
				}

				object prototype = OpcodeTypeComponent.Instance.GetTypeInstanceByResponse(opcode);
				message = NetworkComponent.Instance.MessagePacker.DeserializeFrom(prototype, memoryStream);
			}
			catch (Exception e)
			{
				Log.Error($"opcode: {opcode}  {e}");
				// Any decode failure sets error 100005 on the channel and removes the session, so
				// one bad frame ends the connection.
				this.Error = 100005;
				NetworkComponent.Instance.Remove(this.Id);
				return;
			}

			NetworkComponent.Instance.Dispatch(this, opcode, message);
		}

		// Reads an Int32 field value by number from the raw body (after the 2-byte opcode prefix).
		private static int PeekProtobufInt32Field(MemoryStream stream, int fieldNumber)
		{
			// Walks tag and value pairs from the current position. It returns the first varint
			// value with the wanted field number and skips other fields. A finally block restores
			// the position. It returns -1 when the field is missing or malformed, or when a zero
			// tag is hit. For example, E0 05 2A is tag 0x2E0, which is field 92 with wire type 0,
			// and gives 42.
			long save = stream.Position;
			long end = stream.Length;
			byte[] buf = stream.GetBuffer();
			try
			{
				while (stream.Position < end)
				{
					uint tag = ReadRawVarint32(buf, stream);
					if (tag == 0) break;
					int num = (int)(tag >> 3);
					int wt = (int)(tag & 7);
					if (num == fieldNumber && wt == 0)
						return (int)ReadRawVarint32(buf, stream);
					SkipProtobufField(buf, stream, wt);
				}
			}
			catch { /* body exhausted or malformed */ }
			finally { stream.Position = save; }
			return -1; // absent or 0 for int32
		}

		private static uint ReadRawVarint32(byte[] buf, MemoryStream stream)
		{
			// Decodes base-128: 7 bits per byte, low group first, stopping at the first byte
			// without 0x80. It reads at most five bytes, so AC 02 gives 0x2C + (2 << 7) = 300.
			uint result = 0;
			for (int i = 0; i < 32; i += 7)
			{
				if (stream.Position >= stream.Length) throw new EndOfStreamException();
				byte b = buf[stream.Position++];
				result |= (uint)(b & 0x7F) << i;
				if ((b & 0x80) == 0) return result;
			}
			throw new InvalidDataException("Varint too long");
		}

		private static void SkipProtobufField(byte[] buf, MemoryStream stream, int wireType)
		{
			switch (wireType)
			{
				case 0: ReadRawVarint32(buf, stream); break; // varint
				case 1: stream.Position += 8; break;         // fixed64
				case 2:
				{
					uint len = ReadRawVarint32(buf, stream);
					// A length past the end only moves Position beyond Length, which ends the
					// caller's loop.
					stream.Position += len;
					break;
				} // length-prefixed
				case 5: stream.Position += 4; break;         // fixed32
				// Group wire types 3 and 4 throw here, and the caller's catch turns that into -1.
				default: throw new InvalidDataException("Unknown wire type " + wireType);
			}
		}

		public void Send(IMessage message)
		{
			ushort opcode = OpcodeTypeComponent.Instance.GetOpcodeByRequest(message.GetType());
			Send(opcode, message);
		}

		/// <summary>
		/// Scratch buffer for the opcode, shared by every Send on this session.
		/// </summary>
		private readonly byte[] opcodeBytes = new byte[2];

		public void Send(ushort opcode, object message)
		{
			// Sending after disposal throws.
			if (this.IsDisposed)
			{
				throw new Exception("session has been disposed");
			}

			// Send-side log for enter messages.
			if (opcode == 22000 || opcode == 22001 || opcode == 22050 || opcode == 22051)
			{
				Debug.Log($"[ENTER-DIAG][SEND] opcode={opcode} type={message?.GetType().Name} remote={RemoteAddress} disposed={IsDisposed}");
			}

			// Reuses the channel's stream. Cutting it to 2 bytes and seeking there leaves the
			// opcode slot, then the body is written after it.
			MemoryStream stream = this.Stream;
			stream.Seek(2, SeekOrigin.Begin);
			stream.SetLength(2);
			NetworkComponent.Instance.MessagePacker.SerializeTo(message, stream);
			stream.Seek(0, SeekOrigin.Begin);
			// The opcode goes in low byte first, so 22000 (0x55F0) becomes F0 55. It is copied
			// over bytes 0 and 1, and the rewound stream is sent whole.
			opcodeBytes.WriteTo(0, opcode);
			Array.Copy(opcodeBytes, 0, stream.GetBuffer(), 0, opcodeBytes.Length);
			this.Send(stream);
		}

		public void Send(MemoryStream stream)
		{
			this.channel.Send(stream);
		}
	}
}
