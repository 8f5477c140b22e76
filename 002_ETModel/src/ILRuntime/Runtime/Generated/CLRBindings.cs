using System;

namespace ILRuntime.Runtime.Generated
{
    class CLRBindings
    {

        /// <summary>
        /// Called once at startup, before any script code touches these types, so those calls take
        /// the bound path from the first one. A host member the scripts use that has no entry here
        /// still works, but through reflection. Reflection builds an argument array and boxes value
        /// types on every call, which costs the most in per-frame code such as Transform, Vector3
        /// or Time access. Each entry is just a static Register on its binding class. To add or
        /// drop a type, add or drop its one line here; nothing else in this method refers to it.
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            UnityEngine_Camera_Binding.Register(app);
            UnityEngine_Component_Binding.Register(app);
            UnityEngine_Transform_Binding.Register(app);
            // Equals, GetHashCode and ToString called on host objects land here. This includes
            // objects the scripts hold as a plain object.
            System_Object_Binding.Register(app);
            UnityEngine_Time_Binding.Register(app);
            UnityEngine_Random_Binding.Register(app);
            UnityEngine_Vector3_Binding.Register(app);
            UnityEngine_Animator_Binding.Register(app);
            UnityEngine_AnimatorClipInfo_Binding.Register(app);
            UnityEngine_Object_Binding.Register(app);
            // Script types have no host type of their own. A List<T> declared with a script class
            // as T therefore exists on the host side as List<ILTypeInstance>, and this entry
            // covers every such list, whatever the script element type is.
            System_Collections_Generic_List_1_ILTypeInstance_Binding.Register(app);
            UnityEngine_GameObject_Binding.Register(app);
            // A Binding_ segment in the middle of a name marks a nested type. This entry is
            // EventTrigger.Entry, the same way that _Enumerator_ and _ValueCollection_ mark a
            // collection's nested types.
            UnityEngine_EventSystems_EventTrigger_Binding_Entry_Binding.Register(app);
            UnityEngine_Events_UnityEvent_1_BaseEventData_Binding.Register(app);
            UnityEngine_EventSystems_EventTrigger_Binding.Register(app);
            System_Collections_Generic_List_1_UnityEngine_EventSystems_EventTrigger_Binding_Entry_Binding.Register(app);
            // Script code that throws NotImplementedException builds the host exception type. That
            // constructor call is covered here.
            System_NotImplementedException_Binding.Register(app);
            UnityEngine_EventSystems_EventSystem_Binding.Register(app);
            UnityEngine_Input_Binding.Register(app);
            UnityEngine_Touch_Binding.Register(app);
            UnityEngine_GUIUtility_Binding.Register(app);
            Google_Protobuf_ProtoPreconditions_Binding.Register(app);
            Google_Protobuf_CodedOutputStream_Binding.Register(app);
            // Script string concatenation compiles to String.Concat calls, and formatting,
            // comparison and splitting are String members too. Nearly all script text handling
            // passes through this entry.
            System_String_Binding.Register(app);
            Google_Protobuf_CodedInputStream_Binding.Register(app);
            // Script message classes reach Google.Protobuf through the IMessage adaptor. The
            // parser, repeated fields, lists and dictionaries that carry script messages are
            // therefore closed over that adaptor type rather than over each message class.
            Google_Protobuf_MessageParser_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Type_Binding.Register(app);
            // Repeated message fields in script messages are RepeatedField closed over the
            // IMessage adaptor. Reading, adding to or iterating them from script goes through this
            // entry.
            Google_Protobuf_Collections_RepeatedField_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            Google_Protobuf_FieldCodec_Binding.Register(app);
            UnityEngine_Color_Binding.Register(app);
            UnityEngine_UI_Graphic_Binding.Register(app);
            UnityEngine_Vector2Int_Binding.Register(app);
            // Enum members called from script, such as parsing or ToString on a host enum value,
            // are covered here.
            System_Enum_Binding.Register(app);
            // ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor is the adaptor
            // type that stands in on the host side for script objects seen as IDisposable.
            // Dictionaries, lists, queues and delegates keyed or valued by script disposables are
            // closed over that adaptor type, so they need their own entries like this one.
            System_Collections_Generic_Dictionary_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding.Register(app);
            // A foreach over dictionary.Values calls GetEnumerator on the ValueCollection and then
            // MoveNext and Current on its enumerator. Each of those nested types is a separate
            // host type, so the collection, its ValueCollection and the enumerator are each
            // registered in turn.
            System_Collections_Generic_Dictionary_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_IDisposable_Binding.Register(app);
            // Script code that reads a Vector2Int? calls HasValue, Value or GetValueOrDefault.
            // Those are members of Nullable closed over Vector2Int, a different host type from
            // Vector2Int itself.
            System_Nullable_1_Vector2Int_Binding.Register(app);
            UnityEngine_Debug_Binding.Register(app);
            ETModel_UnityEngineExtend_Binding.Register(app);
            ETModel_MonoReference_Binding.Register(app);
            UnityEngine_UI_Button_Binding.Register(app);
            ETModel_ResourcesComponent_Binding.Register(app);
            ETModel_UGUITriggerProxy_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding.Register(app);
            UnityEngine_UI_Text_Binding.Register(app);
            UnityEngine_Quaternion_Binding.Register(app);
            System_Int32_Binding.Register(app);
            // A foreach over a dictionary calls this enumerator, and each item it yields is a
            // KeyValuePair whose Key and Value getters are host calls too. For that reason every
            // dictionary enumerator in this list sits next to its matching KeyValuePair entry.
            System_Collections_Generic_Dictionary_2_Int32_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Array_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_ILTypeInstance_Binding.Register(app);
            UnityEngine_Vector2_Binding.Register(app);
            UnityEngine_RectTransform_Binding.Register(app);
            // Covers a four-argument delegate signature used by the scripts. Any other parameter
            // order or type count needs its own entry.
            System_Action_4_Int32_Int32_GameObject_Byte_Binding.Register(app);
            ETModel_AstarNode_Binding.Register(app);
            ETModel_Log_Binding.Register(app);
            System_Collections_Generic_List_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Action_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            // A script async void method is compiled into calls on AsyncVoidMethodBuilder, such as
            // Create, Start and SetResult. This entry speeds up every such method on start, on
            // each await and on completion.
            System_Runtime_CompilerServices_AsyncVoidMethodBuilder_Binding.Register(app);
            ETModel_TimerComponent_Binding.Register(app);
            // Awaiting a Task<bool> calls GetAwaiter, then IsCompleted, OnCompleted and GetResult
            // on the awaiter. That is why the task and its TaskAwaiter are registered as a pair,
            // here and again for Task, Task<string> and the builders further down.
            System_Threading_Tasks_Task_1_Boolean_Binding.Register(app);
            System_Runtime_CompilerServices_TaskAwaiter_1_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Delegate_Binding.Register(app);
            System_Exception_Binding.Register(app);
            System_Reflection_MemberInfo_Binding.Register(app);
            // These entries bind calls made on host delegate instances, for example Invoke from
            // script. Each closed signature, such as Action<int> or Action<float>, is a distinct
            // host type and needs its own line.
            System_Action_Binding.Register(app);
            System_Action_1_Int64_Binding.Register(app);
            System_Action_1_String_Binding.Register(app);
            System_Action_1_Int32_Binding.Register(app);
            System_Action_1_Single_Binding.Register(app);
            System_Action_1_AstarNode_Binding.Register(app);
            System_Action_1_Vector3_Binding.Register(app);
            System_Action_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Action_1_ILTypeInstance_Binding.Register(app);
            System_Action_1_List_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Action_1_Boolean_Binding.Register(app);
            UnityEngine_Application_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            // List<object> is a separate host type from List<ILTypeInstance>. A script list
            // declared with object elements uses this entry, not the one for script element types.
            System_Collections_Generic_List_1_Object_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Queue_1_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Object_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Object_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Object_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_List_1_Type_Binding.Register(app);
            ETModel_Game_Binding.Register(app);
            ETModel_Hotfix_Binding.Register(app);
            System_Collections_Generic_List_1_Type_Binding_Enumerator_Binding.Register(app);
            System_Activator_Binding.Register(app);
            ETModel_EventAttribute_Binding.Register(app);
            ETModel_EventProxy_Binding.Register(app);
            ETModel_GameSystem_Binding.Register(app);
            ETModel_IdGenerater_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_Queue_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Queue_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_Queue_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_Queue_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Queue_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            LitJson_JsonMapper_Binding.Register(app);
            ETModel_AudioComponent_Binding.Register(app);
            ETModel_ETVoid_Binding.Register(app);
            UnityEngine_SceneManagement_SceneManager_Binding.Register(app);
            UnityEngine_SceneManagement_Scene_Binding.Register(app);
            UnityEngine_AudioSource_Binding.Register(app);
            ETModel_BackgroundAudioComponent_Binding.Register(app);
            ETModel_Timer_Binding.Register(app);
            ETModel_GlobalComponent_Binding.Register(app);
            UnityEngine_PlayerPrefs_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_MonoReference_Binding.Register(app);
            System_Text_Encoding_Binding.Register(app);
            System_Security_Cryptography_RijndaelManaged_Binding.Register(app);
            System_Security_Cryptography_SymmetricAlgorithm_Binding.Register(app);
            System_Security_Cryptography_ICryptoTransform_Binding.Register(app);
            System_Convert_Binding.Register(app);
            UnityEngine_Android_PermissionCallbacks_Binding.Register(app);
            UnityEngine_Android_Permission_Binding.Register(app);
            UnityEngine_SystemInfo_Binding.Register(app);
            System_Net_NetworkInformation_NetworkInterface_Binding.Register(app);
            System_Net_NetworkInformation_PhysicalAddress_Binding.Register(app);
            System_Text_StringBuilder_Binding.Register(app);
            ETModel_VersionInfo_Binding.Register(app);
            System_Collections_Generic_List_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Dictionary_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Dictionary_2_Int32_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_List_1_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_ILTypeInstance_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            UnityEngine_Mathf_Binding.Register(app);
            System_Collections_Generic_List_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_RepeatedField_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_List_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_List_1_List_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Vector3_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Queue_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_List_1_String_Binding.Register(app);
            System_Boolean_Binding.Register(app);
            Google_Protobuf_ByteString_Binding.Register(app);
            System_Single_Binding.Register(app);
            System_Double_Binding.Register(app);
            System_DateTime_Binding.Register(app);
            System_TimeSpan_Binding.Register(app);
            ETModel_TimeHelper_Binding.Register(app);
            System_Text_RegularExpressions_Regex_Binding.Register(app);
            System_Collections_Generic_List_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            System_Int64_Binding.Register(app);
            System_IO_File_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_String_Binding.Register(app);
            System_Runtime_Serialization_Formatters_Binary_BinaryFormatter_Binding.Register(app);
            System_IO_Path_Binding.Register(app);
            ETModel_AstarComponent_Binding.Register(app);
            UnityEngine_Events_UnityEventBase_Binding.Register(app);
            UnityEngine_Events_UnityEvent_Binding.Register(app);
            UnityEngine_Events_UnityEvent_1_Boolean_Binding.Register(app);
            UnityEngine_Events_UnityEvent_1_Single_Binding.Register(app);
            UnityEngine_Renderer_Binding.Register(app);
            UnityEngine_Material_Binding.Register(app);
            UnityEngine_Vector4_Binding.Register(app);
            UnityEngine_LayerMask_Binding.Register(app);
            UnityEngine_UI_HorizontalOrVerticalLayoutGroup_Binding.Register(app);
            UnityEngine_UI_LayoutGroup_Binding.Register(app);
            UnityEngine_RectOffset_Binding.Register(app);
            UnityEngine_UI_GridLayoutGroup_Binding.Register(app);
            UnityEngine_Behaviour_Binding.Register(app);
            UnityEngine_SkinnedMeshRenderer_Binding.Register(app);
            UnityEngine_Bounds_Binding.Register(app);
            UnityEngine_Mesh_Binding.Register(app);
            System_Collections_Generic_List_1_String_Binding_Enumerator_Binding.Register(app);
            System_Char_Binding.Register(app);
            UnityEngine_TextAsset_Binding.Register(app);
            System_IO_MemoryStream_Binding.Register(app);
            ETModel_NetworkComponent_Binding.Register(app);
            ETModel_ProtobufPacker_Binding.Register(app);
            System_IO_Stream_Binding.Register(app);
            ETModel_Session_Binding.Register(app);
            System_Threading_Tasks_Task_Binding.Register(app);
            System_Runtime_CompilerServices_TaskAwaiter_Binding.Register(app);
            System_Action_1_GameObject_Binding.Register(app);
            DG_Tweening_DOTween_Binding.Register(app);
            DG_Tweening_TweenSettingsExtensions_Binding.Register(app);
            UnityEngine_ParticleSystem_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            ETModel_AsyncETVoidMethodBuilder_Binding.Register(app);
            System_Collections_IEnumerator_Binding.Register(app);
            UnityEngine_ResourceManagement_AsyncOperations_AsyncOperationHandle_1_SceneInstance_Binding.Register(app);
            UnityEngine_ResourceManagement_AsyncOperations_DownloadStatus_Binding.Register(app);
            ETModel_IInt_Binding.Register(app);
            // GC members called from script are bound here so they do not go through reflection.
            System_GC_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_List_1_String_Binding.Register(app);
            UnityEngine_Physics_Binding.Register(app);
            UnityEngine_RaycastHit_Binding.Register(app);
            System_Byte_Binding.Register(app);
            System_Random_Binding.Register(app);
            System_BitConverter_Binding.Register(app);
            UnityEngine_UI_Image_Binding.Register(app);
            UnityEngine_UI_Slider_Binding.Register(app);
            UnityEngine_AnimatorControllerParameter_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Color_Binding.Register(app);
            UnityEngine_Texture2D_Binding.Register(app);
            System_UInt32_Binding.Register(app);
            UnityEngine_Texture_Binding.Register(app);
            UnityEngine_Rect_Binding.Register(app);
            UnityEngine_Sprite_Binding.Register(app);
            UnityEngine_Collider_Binding.Register(app);
            ETModel_BodyAvata_Binding.Register(app);
            DG_Tweening_ShortcutExtensions_Binding.Register(app);
            System_Collections_Generic_List_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Byte_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            ETModel_LayerNames_Binding.Register(app);
            // LINQ calls from script are static extension methods on Enumerable, so they bind
            // here, not on the collection types they act on.
            System_Linq_Enumerable_Binding.Register(app);
            System_Collections_Generic_List_1_KeyValuePair_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_List_1_KeyValuePair_2_Int64_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_List_1_Transform_Binding.Register(app);
            ETModel_ZouLuSoundEvent_Binding.Register(app);
            ETModel_Init_Binding.Register(app);
            UnityEngine_UI_LayoutUtility_Binding.Register(app);
            UnityEngine_AnimatorStateInfo_Binding.Register(app);
            ETModel_MonoAnimatorProxy_Binding.Register(app);
            ETModel_LianLeiZhouSkill_Binding.Register(app);
            DG_Tweening_TweenExtensions_Binding.Register(app);
            System_Collections_Generic_Queue_1_Vector3_Binding.Register(app);
            System_Collections_Generic_List_1_Material_Binding.Register(app);
            ETModel_FollowGameObject_Binding.Register(app);
            System_Collections_Generic_List_1_Animator_Binding.Register(app);
            System_Collections_Generic_List_1_Animator_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            // Host arrays are separate types from their element types. int[] and GameObject[] each
            // need their own entry for script code to call array members on them.
            System_Int32_Array_Binding.Register(app);
            System_Math_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_List_1_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_GameObject_Binding.Register(app);
            System_Collections_Generic_List_1_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            UnityEngine_ParticleSystem_Binding_EmissionModule_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Byte_GameObject_Binding.Register(app);
            System_Collections_Generic_Queue_1_AstarNode_Binding.Register(app);
            ETModel_ModelEventManager_Binding.Register(app);
            UnityEngine_CharacterController_Binding.Register(app);
            ETModel_AstartComponentExtend_Binding.Register(app);
            ETModel_AstarExtend_Binding.Register(app);
            UnityEngine_EventSystems_PointerEventData_Binding.Register(app);
            System_Collections_Generic_List_1_RaycastResult_Binding.Register(app);
            System_Collections_Generic_List_1_AstarNode_Binding.Register(app);
            System_Collections_Generic_List_1_AstarNode_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Single_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Single_Binding.Register(app);
            ETModel_Player_Binding.Register(app);
            System_Collections_Generic_List_1_Collider_Binding.Register(app);
            System_Collections_Generic_List_1_Collider_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_List_1_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_Int32_Binding.Register(app);
            Google_Protobuf_Collections_RepeatedField_1_Int64_Binding.Register(app);
            UnityEngine_Events_UnityAction_Binding.Register(app);
            UnityEngine_LineRenderer_Binding.Register(app);
            ETModel_Eff_zhaohuan_LieXi_Binding.Register(app);
            System_DateTimeOffset_Binding.Register(app);
            ETModel_JsonHelper_Binding.Register(app);
            UnityEngine_Color32_Binding.Register(app);
            UnityEngine_UI_LayoutRebuilder_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_List_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_List_1_ILTypeInstance_Binding.Register(app);
            UnityEngine_UI_InputField_Binding.Register(app);
            System_Nullable_1_Int64_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_RepeatedField_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_RepeatedField_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Runtime_CompilerServices_AsyncTaskMethodBuilder_Binding.Register(app);
            Google_Protobuf_Collections_RepeatedField_1_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_GameObject_Binding.Register(app);
            System_Collections_Generic_Queue_1_GameObject_Binding.Register(app);
            ETModel_ObjectFactory_Binding.Register(app);
            ETModel_UnityWebRequestAsync_Binding.Register(app);
            UnityEngine_Networking_UnityWebRequest_Binding.Register(app);
            UnityEngine_Networking_DownloadHandler_Binding.Register(app);
            ETModel_Object_Binding.Register(app);
            System_Runtime_CompilerServices_AsyncTaskMethodBuilder_1_Boolean_Binding.Register(app);
            ETModel_ETTask_Binding.Register(app);
            ETModel_ETTask_Binding_Awaiter_Binding.Register(app);
            System_Collections_Generic_List_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            ETModel_BiosAi_Binding.Register(app);
            ETModel_bio_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_List_1_bio_Binding.Register(app);
            System_Collections_Generic_List_1_bio_Binding.Register(app);
            UnityEngine_Events_UnityEvent_1_String_Binding.Register(app);
            UnityEngine_Canvas_Binding.Register(app);
            ETModel_Define_Binding.Register(app);
            UnityEngine_UI_Dropdown_Binding.Register(app);
            UnityEngine_Events_UnityEvent_1_Int32_Binding.Register(app);
            UnityEngine_UI_Toggle_Binding.Register(app);
            System_Collections_Generic_List_1_UInt32_Binding.Register(app);
            UnityEngine_GameObject_Array_Binding.Register(app);
            UnityEngine_UI_Scrollbar_Binding.Register(app);
            UnityEngine_UI_Selectable_Binding.Register(app);
            UnityEngine_UI_ScrollRect_Binding.Register(app);
            MyEnhancedScrollerDelegate_Binding.Register(app);
            System_Collections_Generic_List_1_Data_Binding.Register(app);
            EnhancedScrollerDemos_Chat_Data_Binding.Register(app);
            EnhancedUI_EnhancedScroller_EnhancedScroller_Binding.Register(app);
            EnhancedScrollerDemos_Chat_CellView_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Button_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Transform_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_Int32_Binding.Register(app);
            UnityEngine_CanvasGroup_Binding.Register(app);
            DG_Tweening_ShortcutExtensions46_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Transform_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_ILTypeInstance_Binding.Register(app);
            UnityEngine_RectTransformUtility_Binding.Register(app);
            System_TimeZoneInfo_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Button_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Button_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding.Register(app);
            LitJson_JsonData_Binding.Register(app);
            ZXing_BarcodeWriter_Binding.Register(app);
            ZXing_Common_EncodingOptions_Binding.Register(app);
            // Calls made through the IDictionary interface on the hint map are bound separately
            // from Dictionary members. The interface and the concrete class are different host
            // types.
            System_Collections_Generic_IDictionary_2_EncodeHintType_Object_Binding.Register(app);
            ZXing_BarcodeWriterGeneric_Binding.Register(app);
            // The generic writer closed over Color32[] is its own host type, apart from the
            // non-generic BarcodeWriter and BarcodeWriterGeneric entries above it.
            ZXing_BarcodeWriter_1_Color32_Array_Binding.Register(app);
            UnityEngine_UI_RawImage_Binding.Register(app);
            ETModel_DownloadAssetBulderHelper_Binding.Register(app);
            System_Threading_Tasks_Task_1_String_Binding.Register(app);
            System_Runtime_CompilerServices_TaskAwaiter_1_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Image_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Toggle_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Toggle_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Toggle_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Toggle_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_Toggle_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            ETModel_RecyclingListView_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Int32_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Int32_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ILTypeInstance_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ILTypeInstance_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Byte_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Byte_ILTypeInstance_Binding.Register(app);
            System_Decimal_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Vector3_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Vector3_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_RectTransform_Queue_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Queue_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_RectTransform_Queue_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_RectTransform_Queue_1_ILTypeInstance_Binding.Register(app);
            UnityEngine_Screen_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_RectTransform_Queue_1_ILTypeInstance_Binding_KeyCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_RectTransform_Queue_1_ILTypeInstance_Binding_KeyCollection_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Queue_1_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            ETModel_AsyncETTaskMethodBuilder_Binding.Register(app);
            System_Net_WebRequest_Binding.Register(app);
            System_Net_WebResponse_Binding.Register(app);
            System_IO_StreamReader_Binding.Register(app);
            System_IO_TextReader_Binding.Register(app);
            UnityEngine_Events_UnityAction_1_String_Binding.Register(app);
            UnityEngine_JsonUtility_Binding.Register(app);
            UnityEngine_WWWForm_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_String_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_String_Binding.Register(app);
            ETModel_HumanFaceBodyComponent_Binding.Register(app);
            UnityEngine_ImageConversion_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_KeyCode_Binding.Register(app);
            System_Collections_Generic_List_1_Image_Binding.Register(app);
            System_Collections_Generic_List_1_Image_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Image_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Image_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_Image_Binding.Register(app);
            System_Collections_Generic_Queue_1_String_Binding.Register(app);
            System_Collections_Generic_Queue_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_List_1_MonoReference_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Queue_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_Queue_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int64_Queue_1_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_List_1_Toggle_Binding.Register(app);
            // A dictionary with script types as both key and value is Dictionary<ILTypeInstance,
            // ILTypeInstance> on the host. This one entry covers all such script-to-script maps.
            System_Collections_Generic_Dictionary_2_ILTypeInstance_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int64_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ILTypeInstance_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_ILTypeInstance_Binding.Register(app);
            // Element access on int[,] is compiled into calls to the array's Get and Set methods,
            // unlike a one-dimensional int[] read. Without this entry every access to a
            // two-dimensional element would go through reflection.
            System_Int32_Array2_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_Dictionary_2_Int32_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_Dictionary_2_Int32_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_GameObject_Binding_Enumerator_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_Int32_GameObject_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Int32_List_1_ILTypeInstance_Binding.Register(app);
            System_Collections_Generic_IEnumerable_1_String_Binding.Register(app);
            System_Collections_Generic_IEnumerator_1_String_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Vector2_Boolean_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_Type_Queue_1_Object_Binding.Register(app);
            System_Collections_Generic_Queue_1_Object_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt16_List_1_ILTypeInstance_Binding.Register(app);
            ETModel_Entity_Binding.Register(app);
            ETModel_OpcodeTypeComponent_Binding.Register(app);
            ETModel_MessageProxy_Binding.Register(app);
            ETModel_MessageDispatherComponent_Binding.Register(app);
            ETModel_MessageInfo_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_UInt16_Object_Binding.Register(app);
            ETModel_DoubleMap_2_UInt16_Type_Binding.Register(app);
            ETModel_HotfixMessageComponent_Binding.Register(app);
            ETModel_UIFactoryAttribute_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Collections_Generic_KeyValuePair_2_String_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
            System_Action_3_GameObject_Int32_Google_Protobuf_Adapt_IMessage_Binding_Adaptor_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding.Register(app);
            System_Collections_Generic_Dictionary_2_String_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding_ValueCollection_Binding_Enumerator_Binding.Register(app);
            UnityEngine_AndroidJavaClass_Binding.Register(app);
            UnityEngine_AndroidJavaObject_Binding.Register(app);
            ETModel_SDKMessageCallback_Binding.Register(app);
            ETModel_ConfigHelper_Binding.Register(app);
        }



        /// <summary>
        /// Intentionally empty. The bindings are stored in the AppDomain passed to Initialize, so
        /// nothing here has to be undone. Dropping that AppDomain also drops every binding
        /// registered on it.
        /// </summary>
        public static void Shutdown(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
        }
    }
}
