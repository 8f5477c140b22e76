// Stand-in for the game server: a small loopback TCP peer for Session in runs and tests, not the game's server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// Listens on 127.0.0.1 and answers each packet it receives by sending it back, in the client's
	/// framing: a two-byte little-endian length, then that many bytes (opcode and body).
	/// </summary>
	public class LoopbackGameServer
	{
		private const int PacketSizeLength = 2;

		private readonly TcpListener listener;

		private readonly List<TcpClient> clients = new List<TcpClient>();

		/// <summary>
		/// The port listened on; with port 0 asked for, the free port the system chose.
		/// </summary>
		public int Port { get; private set; }

		public LoopbackGameServer(int port)
		{
			this.listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			this.listener.Start();
			this.Port = ((IPEndPoint) this.listener.LocalEndpoint).Port;
			Task.Run(this.AcceptLoop);
		}

		/// <summary>
		/// Stops listening and closes every connection.
		/// </summary>
		public void Stop()
		{
			this.listener.Stop();
			lock (this.clients)
			{
				foreach (TcpClient client in this.clients)
				{
					client.Close();
				}
				this.clients.Clear();
			}
		}

		private async Task AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = await this.listener.AcceptTcpClientAsync().ConfigureAwait(false);
					lock (this.clients)
					{
						this.clients.Add(client);
					}
					_ = Task.Run(() => this.Echo(client));
				}
			}
			catch (Exception)
			{
				// The listener was stopped.
			}
		}

		private async Task Echo(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				byte[] header = new byte[PacketSizeLength];
				while (true)
				{
					if (!await ReadExactly(stream, header).ConfigureAwait(false))
					{
						break;
					}
					int length = header[0] | (header[1] << 8);
					byte[] packet = new byte[PacketSizeLength + length];
					Array.Copy(header, packet, PacketSizeLength);
					if (!await ReadExactly(stream, new ArraySegment<byte>(packet, PacketSizeLength, length)).ConfigureAwait(false))
					{
						break;
					}
					await stream.WriteAsync(packet, 0, packet.Length).ConfigureAwait(false);
				}
			}
			catch (Exception)
			{
				// The connection was closed by either side.
			}
			client.Close();
		}

		private static async Task<bool> ReadExactly(NetworkStream stream, ArraySegment<byte> buffer)
		{
			int read = 0;
			while (read < buffer.Count)
			{
				int n = await stream.ReadAsync(buffer.Array, buffer.Offset + read, buffer.Count - read).ConfigureAwait(false);
				if (n == 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}
	}
}
