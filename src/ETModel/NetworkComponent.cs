/*
 * Owns the net service and the table of live sessions. Awake sets the static Instance and creates
 * the service and the protobuf packer, and Update pumps the service each frame. ConnectSession
 * opens a channel, wraps it in a child Session, records it by Id and starts it. Decoded messages
 * come back through Dispatch to the scene's MessageDispatherComponent.
 */
using System.Net.Sockets;
using System.Collections.Generic;
using Google.Protobuf;

namespace ETModel
{
	public sealed class NetworkComponent : Component, IAwake, IUpdate
	{
		private NetService service;

		public static NetworkComponent Instance { get; private set; }

		private readonly Dictionary<long, Session> sessions = new Dictionary<long, Session>();

		public ProtobufPacker MessagePacker { get; private set; }

		public void Awake()
		{
			Instance = this;

			this.service = new NetService(2);
			this.MessagePacker = new ProtobufPacker();
		}

		public void Update()
		{
			if (this.service==null) { return; }
			this.service.Update();
		}

		// 收到协议消息调用
		public void Dispatch(Session session, ushort opcode, object message)
		{
			var info = new MessageInfo(opcode, message);
			Game.Scene.GetComponent<MessageDispatherComponent>().Handle(session,info);
		}

		public void Remove(long id)
		{
			Session session;
			// An unknown id returns quietly.
			if (!sessions.TryGetValue(id, out session))
			{
				return;
			}

			// The entry goes before disposal because Session.Dispose calls Remove again, and the
			// missing entry ends that nested call.
			this.sessions.Remove(id);
			session.Dispose();
		}

		// 创建一个ETModel层的Session
		public Session ConnectSession(string address)
		{
			var channel = this.service.ConnectChannel(address);
			Session session = ObjectFactory.CreateWithParent<Session,NetChannel>(this, channel, true);
			this.sessions.Add(session.Id, session);
			session.Start();
			return session;
		}

		public override void Dispose()
		{
			if (this.IsDisposed)
				return;

			base.Dispose();

			// Iterates a copy because disposing a session calls Remove, which changes the
			// dictionary.
			foreach (Session session in new List<Session>(this.sessions.Values))
			{
				session.Dispose();
			}
			this.service.Dispose();
		}
	}
}
