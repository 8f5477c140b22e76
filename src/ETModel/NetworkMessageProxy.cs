/*
 * MessageInfo pairs an opcode with its decoded message for dispatch. MessageProxy is a handler
 * that reports a fixed message type and passes each message to a stored delegate.
 */
using System;

namespace ETModel
{
	public struct MessageInfo
	{
		public ushort Opcode { get; }
		public object Message { get; }

		public MessageInfo(ushort opcode, object message)
		{
			this.Opcode = opcode;
			this.Message = message;
		}
	}

	public class MessageProxy : IMHandler
	{
		private readonly Type type;

		private readonly Action<Session, object> action;

		public MessageProxy(Type type, Action<Session, object> action)
		{
			this.type = type;
			this.action = action;
		}

		public void Handle(Session session, object message)
		{
			this.action(session, message);
		}

		public Type GetMessageType()
		{
			return this.type;
		}
	}
}
