using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ETModel
{
	/// <summary>
	/// A TCP connection. Each packet on the wire is its length (NetService.PacketSizeLength bytes,
	/// little-endian) followed by that many bytes: the two-byte opcode and the body. Socket work runs
	/// on pool threads; ReadCallback and ErrorCallback are called from NetService.Update.
	/// </summary>
	public class NetChannel : IDisposable
	{
		private readonly NetService service;

		private readonly Socket socket;

		private readonly Queue<byte[]> sendQueue = new Queue<byte[]>();

		private bool sending;

		private bool errorRaised;

		private volatile bool connected;

		private byte[] recvBuffer = new byte[8192];

		private int recvCount;

		public IPEndPoint RemoteAddress { get; }

		/// <summary>
		/// The last error: a SocketError code, or what the session set.
		/// </summary>
		public int Error { get; set; }

		public bool IsDisposed { get; private set; }

		public bool IsConnected
		{
			get
			{
				return this.connected;
			}
		}

		/// <summary>
		/// Reusable send buffer: the caller fills it and passes it to Send, which copies it at once.
		/// </summary>
		public MemoryStream Stream { get; } = new MemoryStream();

		public Action<NetChannel, int> ErrorCallback;

		/// <summary>
		/// Gets one packet: opcode (two bytes, little-endian) then body, in a stream with a public buffer.
		/// </summary>
		public Action<MemoryStream> ReadCallback;

		public NetChannel(NetService service, IPEndPoint remoteAddress)
		{
			this.service = service;
			this.RemoteAddress = remoteAddress;
			this.socket = new Socket(remoteAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			this.socket.NoDelay = true;
		}

		/// <summary>
		/// Connects, sends what was queued meanwhile, then reads until the connection ends.
		/// </summary>
		public void Start()
		{
			Task.Run(this.ConnectAndReceive);
		}

		/// <summary>
		/// Queues bytes 0..Length of the stream, behind their length, for sending.
		/// </summary>
		public void Send(MemoryStream stream)
		{
			int length = (int) stream.Length;
			int sizeLength = this.service.PacketSizeLength;
			byte[] packet = new byte[sizeLength + length];
			for (int i = 0; i < sizeLength; ++i)
			{
				packet[i] = (byte) (length >> (8 * i));
			}
			Array.Copy(stream.GetBuffer(), 0, packet, sizeLength, length);

			lock (this.sendQueue)
			{
				this.sendQueue.Enqueue(packet);
				if (!this.connected || this.sending)
				{
					return;
				}
				this.sending = true;
			}
			Task.Run(this.SendQueued);
		}

		private async Task ConnectAndReceive()
		{
			try
			{
				await this.socket.ConnectAsync(this.RemoteAddress).ConfigureAwait(false);
				lock (this.sendQueue)
				{
					this.connected = true;
					if (this.sendQueue.Count > 0)
					{
						this.sending = true;
						Task.Run(this.SendQueued);
					}
				}

				while (true)
				{
					if (this.recvCount == this.recvBuffer.Length)
					{
						Array.Resize(ref this.recvBuffer, this.recvBuffer.Length * 2);
					}
					int n = await this.socket.ReceiveAsync(
						new ArraySegment<byte>(this.recvBuffer, this.recvCount, this.recvBuffer.Length - this.recvCount),
						SocketFlags.None).ConfigureAwait(false);
					if (n == 0)
					{
						// The peer closed the connection.
						this.OnError((int) SocketError.ConnectionReset);
						return;
					}
					this.recvCount += n;
					this.CutPackets();
				}
			}
			catch (Exception e)
			{
				this.OnError(ErrorOf(e));
			}
		}

		/// <summary>
		/// Posts every whole packet in the receive buffer and keeps the partial rest at its front.
		/// </summary>
		private void CutPackets()
		{
			int sizeLength = this.service.PacketSizeLength;
			int offset = 0;
			while (this.recvCount - offset >= sizeLength)
			{
				int length = 0;
				for (int i = 0; i < sizeLength; ++i)
				{
					length |= this.recvBuffer[offset + i] << (8 * i);
				}
				if (this.recvCount - offset - sizeLength < length)
				{
					break;
				}

				byte[] packet = new byte[length];
				Array.Copy(this.recvBuffer, offset + sizeLength, packet, 0, length);
				offset += sizeLength + length;
				MemoryStream stream = new MemoryStream(packet, 0, length, true, true);
				this.service.Post(() =>
				{
					if (this.IsDisposed)
					{
						return;
					}
					this.ReadCallback?.Invoke(stream);
				});
			}

			this.recvCount -= offset;
			Array.Copy(this.recvBuffer, offset, this.recvBuffer, 0, this.recvCount);
		}

		private async Task SendQueued()
		{
			try
			{
				while (true)
				{
					byte[] packet;
					lock (this.sendQueue)
					{
						if (this.sendQueue.Count == 0)
						{
							this.sending = false;
							return;
						}
						packet = this.sendQueue.Dequeue();
					}

					int sent = 0;
					while (sent < packet.Length)
					{
						sent += await this.socket.SendAsync(
							new ArraySegment<byte>(packet, sent, packet.Length - sent), SocketFlags.None).ConfigureAwait(false);
					}
				}
			}
			catch (Exception e)
			{
				this.OnError(ErrorOf(e));
			}
		}

		private static int ErrorOf(Exception e)
		{
			SocketException se = e as SocketException;
			return se != null? (int) se.SocketErrorCode : (int) SocketError.SocketError;
		}

		/// <summary>
		/// Reports the first error once, on the main thread, unless the channel is disposed by then.
		/// </summary>
		private void OnError(int error)
		{
			this.connected = false;
			this.service.Post(() =>
			{
				if (this.IsDisposed || this.errorRaised)
				{
					return;
				}
				this.errorRaised = true;
				this.Error = error;
				this.ErrorCallback?.Invoke(this, error);
			});
		}

		public void Dispose()
		{
			if (this.IsDisposed)
			{
				return;
			}
			this.IsDisposed = true;
			this.connected = false;
			this.service.Remove(this);
			this.socket.Dispose();
		}
	}
}
