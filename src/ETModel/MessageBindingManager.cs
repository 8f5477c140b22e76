namespace ETModel
{
	/// <summary>
	/// Binds the model layer's message types to their opcodes in OpcodeTypeComponent.
	/// The source tree holds no model-layer message class (Session hands opcodes above 20000 to the
	/// hot-fix layer, which decodes its own), so these bind nothing; a model message would be bound
	/// here with OpcodeTypeComponent.Instance.BindMessageRequest/BindMessageResponse.
	/// </summary>
	public static class MessageBindingManager
	{
		public static void BindingMessageRequest()
		{
		}

		public static void BindingMessageResponse()
		{
		}
	}
}
