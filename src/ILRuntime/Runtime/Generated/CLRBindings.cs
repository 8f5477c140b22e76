/*
 * Passes one ILRuntime AppDomain to the static Register method of each listed binding class in
 * turn, and offers a matching Shutdown that takes the same domain but does nothing with it.
 */
using System;

namespace ILRuntime.Runtime.Generated
{
    class CLRBindings
    {

        /// <summary>
        /// Every Register call gets the same app and runs in the listed order; nothing here catches
        /// exceptions, so one Register that throws skips all later ones.
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            ETModel_UnityEngineExtend_Binding.Register(app);
            ETModel_Log_Binding.Register(app);
            // The entries from here through the Boolean one, plus the GameObject entry below, each
            // bind a System.Action with one type argument.
            System_Action_1_ETModel_IDisposableClassInheritanceAdaptor_Binding_IDisposableAdaptor_Binding.Register(app);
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
            ETModel_VersionInfo_Binding.Register(app);
            System_Action_1_GameObject_Binding.Register(app);
            ETModel_LayerNames_Binding.Register(app);
            ETModel_ZouLuSoundEvent_Binding.Register(app);
            ETModel_LianLeiZhouSkill_Binding.Register(app);
            ETModel_JsonHelper_Binding.Register(app);
            ETModel_UnityWebRequestAsync_Binding.Register(app);
            ETModel_BiosAi_Binding.Register(app);
            ETModel_bio_Binding.Register(app);
            ETModel_MessageDispatherComponent_Binding.Register(app);
            RebornPerfSamples_Binding.Register(app);
        }



        /// <summary>
        /// The body is empty, so calling it undoes nothing that Initialize registered.
        /// </summary>
        public static void Shutdown(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
        }
    }
}
