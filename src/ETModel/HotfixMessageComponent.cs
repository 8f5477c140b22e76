/*
 * Holds the callbacks of the hotfix layer: Session passes messages with opcodes above 20000 to
 * MessageCallback, and DisposeCallback runs after base disposal.
 */
using System;
using System.IO;

namespace ETModel
{
	public class HotfixMessageComponent : Component
	{
		public Action<Session, ushort, MemoryStream> MessageCallback;  // 热更层的消息回调

		public Action DisposeCallback;  // 释放回调

		public override void Dispose()
		{
			if (this.IsDisposed)
			{
				return;
			}

			base.Dispose();

			this.DisposeCallback?.Invoke();
		}
	}
}
