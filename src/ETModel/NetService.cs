using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;

namespace ETModel
{
	/// <summary>
	/// Creates TCP channels and hands their socket events to the main thread: the channels' threads
	/// post read and error callbacks here, and Update runs them.
	/// </summary>
	public class NetService : IDisposable
	{
		/// <summary>
		/// Bytes of the little-endian length that precedes each packet (opcode and body) on the wire.
		/// </summary>
		public int PacketSizeLength { get; }

		private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		private readonly List<NetChannel> channels = new List<NetChannel>();

		public NetService(int packetSizeLength)
		{
			this.PacketSizeLength = packetSizeLength;
		}

		/// <summary>
		/// Builds a channel to "host:port". It connects when started.
		/// </summary>
		public NetChannel ConnectChannel(string address)
		{
			int colon = address.LastIndexOf(':');
			IPAddress ip = IPAddress.Parse(address.Substring(0, colon));
			int port = int.Parse(address.Substring(colon + 1));
			NetChannel channel = new NetChannel(this, new IPEndPoint(ip, port));
			this.channels.Add(channel);
			return channel;
		}

		/// <summary>
		/// Thread-safe: queues an action for the next Update.
		/// </summary>
		public void Post(Action action)
		{
			this.queue.Enqueue(action);
		}

		/// <summary>
		/// Runs, on the caller's (main) thread, the callbacks the channels posted since the last call.
		/// </summary>
		public void Update()
		{
			Action action;
			while (this.queue.TryDequeue(out action))
			{
				action();
			}
		}

		public void Remove(NetChannel channel)
		{
			this.channels.Remove(channel);
		}

		public void Dispose()
		{
			foreach (NetChannel channel in new List<NetChannel>(this.channels))
			{
				channel.Dispose();
			}
			this.queue.Clear();
		}
	}
}
