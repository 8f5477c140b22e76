/*
 * Tests the client network stack over loopback TCP. Each test rebuilds the opcode table,
 * NetworkComponent and dispatcher on Game.Scene and starts a LoopbackGameServer. Messages from the
 * server are delivered only while Game.System.Update runs, so every check on received data follows
 * Pump. Replies take two routes: the HotfixMessageComponent callback gets the opcode and the raw
 * stream, while opcodes bound in the table are decoded and passed to the dispatcher's registered
 * handler. The framing test replaces the server with a raw socket.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ETModel;
using GameServer;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Sessions over TCP to the game server stand-in, the opcode table and the dispatcher,
	/// then the channel's framing against a raw peer.
	/// </summary>
	[Collection("Engine")]
	public class NetworkTests : IDisposable
	{
		/// <summary>
		/// Port 0 lets the OS choose the port; Connect reads the bound port from the server.
		/// </summary>
		private readonly LoopbackGameServer server = new LoopbackGameServer(0);

		public NetworkTests()
		{
			// A fresh table, dispatcher and network for each test, added as Init adds them.
			Game.Scene.RemoveComponent<OpcodeTypeComponent>();
			Game.Scene.RemoveComponent<NetworkComponent>();
			Game.Scene.RemoveComponent<MessageDispatherComponent>();
			Game.Scene.AddComponent<OpcodeTypeComponent>();
			Game.Scene.AddComponent<NetworkComponent>();
			Game.Scene.AddComponent<MessageDispatherComponent>();
			this.server.Start();
		}

		public void Dispose()
		{
			// The table and dispatcher are left for the next constructor, which replaces them.
			Game.Scene.RemoveComponent<NetworkComponent>();
			this.server.Stop();
		}

		/// <summary>
		/// Steps frames (the network's callbacks run in Game.System.Update) until done or 5 s pass.
		/// </summary>
		private static void Pump(Func<bool> done)
		{
			// The final assertion fails on timeout rather than letting the checks run on partial
			// state.
			Stopwatch watch = Stopwatch.StartNew();
			while (!done() && watch.ElapsedMilliseconds < 5000)
			{
				Game.System.Update();
				Thread.Sleep(2);
			}
			Assert.True(done(), "timed out");
		}

		private Session Connect()
		{
			return NetworkComponent.Instance.ConnectSession($"127.0.0.1:{this.server.Port}");
		}

		[Fact]
		public void SentMessagesComeBackToTheHotfixCallbackAndToTheRegisteredHandler()
		{
			Session session = this.Connect();
			List<string> hotfix = new List<string>();
			session.AddComponent<HotfixMessageComponent>().MessageCallback = (s, opcode, stream) =>
				hotfix.Add($"{opcode}:{StringValue.Parser.ParseFrom(stream).Value}");
			// Only the bound 1001 is decoded for the dispatcher; the unbound 21001 reaches the
			// hotfix callback raw.
			OpcodeTypeComponent.Instance.BindMessageResponse<StringValue>(1001);
			object handled = null;
			Session handledBy = null;
			Game.Scene.GetComponent<MessageDispatherComponent>().RegisterHandler(1001,
				new MessageProxy(typeof(StringValue), (s, m) => { handledBy = s; handled = m; }));

			session.Send(21001, new StringValue { Value = "to hotfix" });
			session.Send(1001, new StringValue { Value = "to model" });
			// Pump waits until each route has delivered once.
			Pump(() => hotfix.Count == 1 && handled != null);

			Assert.True(session.IsConnected);
			Assert.Equal("21001:to hotfix", hotfix[0]);
			Assert.Same(session, handledBy);
			Assert.Equal("to model", ((StringValue) handled).Value);
		}

		[Fact]
		public void AnUnboundOpcodeSetsError100005AndRemovesTheSession()
		{
			Session session = this.Connect();
			// 1500 is unbound; when it comes back, the session ends with error 100005.
			session.Send(1500, new StringValue { Value = "x" });
			Pump(() => session.IsDisposed);
			Assert.Equal(100005, session.Error);
		}

		[Fact]
		public void AStoppedServerRaisesErrorCallbackAndRemovesTheSession()
		{
			Session session = this.Connect();
			List<int> errors = new List<int>();
			session.Channel.ErrorCallback += (c, e) => errors.Add(e);
			// The session connects first, so the error comes from the stop and not from
			// connecting.
			Pump(() => session.IsConnected);

			this.server.Stop();
			Pump(() => session.IsDisposed);
			Assert.Single(errors);
			Assert.NotEqual(0, errors[0]);
		}

		[Fact]
		public void DecodingGivesEachMessageItsOwnFieldsThoughThePrototypeIsShared()
		{
			Session session = this.Connect();
			// Decoding starts from one shared prototype. The second ListValue holds only "b",
			// which shows that repeated fields do not carry over between messages.
			OpcodeTypeComponent.Instance.BindMessageResponse<ListValue>(1002);
			List<ListValue> got = new List<ListValue>();
			Game.Scene.GetComponent<MessageDispatherComponent>().RegisterHandler(1002,
				new MessageProxy(typeof(ListValue), (s, m) => got.Add((ListValue) m)));

			session.Send(1002, new ListValue { Values = { Value.ForString("a") } });
			session.Send(1002, new ListValue { Values = { Value.ForString("b") } });
			Pump(() => got.Count == 2);

			Assert.Equal("a", got[0].Values[0].StringValue);
			Assert.Equal("b", Assert.Single(got[1].Values).StringValue);
		}

		[Fact]
		public void OpcodeTableKeepsTheFirstBindingAndLooksUpBothWays()
		{
			OpcodeTypeComponent table = OpcodeTypeComponent.Instance;
			// The second binding of each opcode is ignored in both directions.
			table.BindMessageRequest<StringValue>(3001);
			table.BindMessageRequest<Int32Value>(3001);
			table.BindMessageResponse<BoolValue>(3002);
			table.BindMessageResponse<Int64Value>(3002);

			Assert.Equal(3001, table.GetOpcodeByRequest(typeof(StringValue)));
			Assert.IsType<StringValue>(table.GetTypeInstanceByRequest(3001));
			Assert.Equal(3002, table.GetOpcodeByResponse(typeof(BoolValue)));
			Assert.IsType<BoolValue>(table.GetTypeInstanceByResponse(3002));
			Assert.Throws<KeyNotFoundException>(() => table.GetTypeInstanceByResponse(3003));
		}

		[Fact]
		public void ASecondHandlerForAnOpcodeReplacesTheFirst()
		{
			MessageDispatherComponent dispatcher = Game.Scene.GetComponent<MessageDispatherComponent>();
			List<string> calls = new List<string>();
			dispatcher.RegisterHandler(4001, new MessageProxy(typeof(StringValue), (s, m) => calls.Add("first")));
			dispatcher.RegisterHandler(4001, new MessageProxy(typeof(StringValue), (s, m) => calls.Add("second")));

			dispatcher.Handle(null, new MessageInfo(4001, new StringValue()));
			// 4002 has no handler and is ignored without throwing.
			dispatcher.Handle(null, new MessageInfo(4002, new StringValue()));

			Assert.Equal(new[] { "second" }, calls.ToArray());
		}

		[Fact]
		public void FramingSendsLengthThenOpcodeAndBodyAndCutsSplitAndJoinedReads()
		{
			TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
			peer.Start();
			try
			{
				Session session = NetworkComponent.Instance.ConnectSession($"127.0.0.1:{((IPEndPoint) peer.LocalEndpoint).Port}");
				List<string> got = new List<string>();
				session.AddComponent<HotfixMessageComponent>().MessageCallback = (s, opcode, stream) =>
					got.Add($"{opcode}:{stream.Length - stream.Position}");
				session.Send(21002, new BytesValue { Value = ByteString.CopyFrom(new byte[3]) });

				using Socket socket = peer.AcceptSocket();
				socket.NoDelay = true;
				// The frame is 2 length bytes, 2 opcode bytes and 5 body bytes. Receive may return
				// fewer bytes at a time, so it loops.
				byte[] sent = new byte[9];
				int n = 0;
				while (n < sent.Length)
				{
					n += socket.Receive(sent, n, sent.Length - n, SocketFlags.None);
				}
				// Length 7 (opcode 2 + body 5), opcode 21002 little-endian, then BytesValue field 1 of 3 bytes.
				Assert.Equal(new byte[] { 7, 0, 0x0A, 0x52, 0x0A, 3, 0, 0, 0 }, sent);

				// Two packets in one write, the second bigger than the channel's first read buffer.
				MemoryStream joined = new MemoryStream();
				// One send holds frames of 6 and 20002 bytes by their length fields. The channel
				// must cut at the first length and keep reading for the second.
				joined.Write(Packet(21003, 4));
				joined.Write(Packet(21004, 20000));
				socket.Send(joined.ToArray());
				Pump(() => got.Count == 2);

				// One packet a byte at a time.
				foreach (byte b in Packet(21005, 6))
				{
					// Even the length field arrives in pieces, so partial headers must be
					// buffered.
					socket.Send(new[] { b });
					Thread.Sleep(1);
				}
				Pump(() => got.Count == 3);

				// Each entry pairs the opcode with the number of body bytes left unread.
				Assert.Equal(new[] { "21003:4", "21004:20000", "21005:6" }, got.ToArray());
			}
			finally
			{
				peer.Stop();
			}
		}

		/// <summary>
		/// Writes the length (2 + body), then the opcode, both as 2 bytes little-endian, then a
		/// zero body. For opcode 21003 with 4 body bytes that is 06 00 0B 52 followed by four
		/// zeros. The 16-bit length fits bodies of up to 65533 bytes.
		/// </summary>
		private static byte[] Packet(ushort opcode, int bodyLength)
		{
			byte[] packet = new byte[4 + bodyLength];
			packet[0] = (byte) (2 + bodyLength);
			packet[1] = (byte) ((2 + bodyLength) >> 8);
			packet[2] = (byte) opcode;
			packet[3] = (byte) (opcode >> 8);
			return packet;
		}
	}
}
