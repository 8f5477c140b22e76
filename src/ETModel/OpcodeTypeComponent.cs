/*
 * Maps opcodes to protobuf message types in two separate tables, one for requests that are sent
 * and one for responses that are received. Awake sets Instance and then runs the binding manager's
 * request and response steps. Each binding stores the type in a two-way map and one prototype
 * instance made with Activator. Session looks up outgoing opcodes with GetOpcodeByRequest and gets
 * the prototype to decode into with GetTypeInstanceByResponse.
 */
using System;
using System.Collections.Generic;
using Google.Protobuf;

namespace ETModel
{
	/// <summary>
	/// 存储opcode与类型转换
	/// </summary>
	public class OpcodeTypeComponent : Component, IAwake
	{
		public static OpcodeTypeComponent Instance { get; private set; }
		
		private readonly DoubleMap<ushort, Type> opcodeTypesRequest = new DoubleMap<ushort, Type>();

		private readonly Dictionary<ushort, object> typeMessagesRequest = new Dictionary<ushort, object>();

		private readonly DoubleMap<ushort, Type> opcodeTypesResponse = new DoubleMap<ushort, Type>();

		private readonly Dictionary<ushort, object> typeMessagesResponse = new Dictionary<ushort, object>();

		public void Awake()
		{
			Instance = this;

			typeMessagesRequest.Clear();

			MessageBindingManager.BindingMessageRequest();
			MessageBindingManager.BindingMessageResponse();
		}

		public void BindMessageRequest<T>(ushort opcode) where T : IMessage
		{
			Type type = typeof(T);

			// A duplicate opcode is logged and ignored, so the first type bound to it is kept.
			if (this.opcodeTypesRequest.ContainsKey(opcode))
			{
				Log.Error($"Add opcode repeat : {opcode}  type : {type}");
				return;
			}

			this.opcodeTypesRequest.Add(opcode, type);
			// The type needs a public parameterless constructor. One instance is kept per opcode,
			// and every lookup returns that same object.
			this.typeMessagesRequest.Add(opcode, Activator.CreateInstance(type));
		}

		public void BindMessageResponse<T>(ushort opcode) where T : IMessage
		{
			Type type = typeof(T);

			if (this.opcodeTypesResponse.ContainsKey(opcode))
			{
				Log.Error($"Add opcode repeat : {opcode}  type : {type}");
				return;
			}

			this.opcodeTypesResponse.Add(opcode, type);
			this.typeMessagesResponse.Add(opcode, Activator.CreateInstance(type));
		}

		/// <summary>
		/// Finds an opcode from a runtime type through the reverse side of the map.
		/// Session.Send(IMessage) relies on it.
		/// </summary>
		public ushort GetOpcodeByRequest(Type type)
		{
			return this.opcodeTypesRequest.GetKeyByValue(type);
		}

		public object GetTypeInstanceByRequest(ushort opcode)
		{
			return this.typeMessagesRequest[opcode];
		}

		public ushort GetOpcodeByResponse(Type type)
		{
			return this.opcodeTypesResponse.GetKeyByValue(type);
		}

		public object GetTypeInstanceByResponse(ushort opcode)
		{
			// The dictionary indexer throws KeyNotFoundException for an opcode that was never
			// bound. In Session.Run, that exception leads to the session being removed.
			return this.typeMessagesResponse[opcode];
		}
	}
}
