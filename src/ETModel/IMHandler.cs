using System;

namespace ETModel
{
	/// <summary>
	/// A handler for the messages of one opcode, registered with MessageDispatherComponent.
	/// </summary>
	public interface IMHandler
	{
		void Handle(Session session, object message);

		Type GetMessageType();
	}
}
