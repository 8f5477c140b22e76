using ETModel;
using System.Collections.Generic;

namespace ETModel
{
    public class MessageDispatherComponent: Component 
    {
        /// <summary>
        /// 存储所有消息和处理方法
        /// </summary>
        private readonly Dictionary<ushort, IMHandler> dict = new Dictionary<ushort, IMHandler>();

        /// <summary>
        /// 注册一个消息
        /// </summary>
        /// <param name="opcode"></param>
        /// <param name="handler"></param>
        public void RegisterHandler(ushort opcode, IMHandler handler)
		{
			// Registering an opcode again replaces the earlier handler instead of throwing, so
			// each opcode keeps exactly one handler.
			if (!this.dict.ContainsKey(opcode))
			{
				this.dict.Add(opcode, handler);
			}
			else
			{
				this.dict[opcode] = handler;
			}
		}

        /// <summary>
        /// Calls the handler registered for the message's opcode. An opcode with no handler is logged.
        /// </summary>
        public void Handle(Session session, MessageInfo messageInfo)
		{
			IMHandler handler;
			if (!this.dict.TryGetValue(messageInfo.Opcode, out handler))
			{
				Log.Error($"no handler for opcode: {messageInfo.Opcode}  message : {messageInfo.Message}");
				return;
			}

			handler.Handle(session, messageInfo.Message);
		}
    }
}
