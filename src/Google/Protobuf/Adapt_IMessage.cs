/*
 * Lets interpreted script classes stand as IMessage. The runtime matches a script class to this
 * adaptor through BaseCLRType and AdaptorType, then CreateCLRInstance wraps each script object in
 * an Adaptor. Calls made through IMessage on that wrapper are forwarded by index to the script's
 * own methods, so host code can parse, write and size script messages.
 */
using System;
using Google.Protobuf.Reflection;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;

namespace Google.Protobuf
{
    /// <summary>
    /// Cross-binding adaptor that lets script message classes stand as IMessage, so the host's
    /// parsers, packers and collections can carry them.
    /// </summary>
    public class Adapt_IMessage : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IMessage);
            }
        }

        public override Type AdaptorType
        {
            get
            {
                return typeof(Adaptor);
            }
        }

        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adaptor(appdomain, instance);
        }

        /// <summary>
        /// The host-side IMessage of one script message: each member calls the script's own.
        /// </summary>
        public class Adaptor : MyAdaptor, IMessage
        {
            public Adaptor(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance) : base(appdomain, instance)
            {
            }

            /// <summary>
            /// The position in this array is the index each member passes to Invoke below: 0 is
            /// MergeFrom, 1 is WriteTo, 2 is CalculateSize and 3 is the Descriptor getter.
            /// Reordering the array without the calls would route them to the wrong script method.
            /// </summary>
            protected override AdaptHelper.AdaptMethod[] GetAdaptMethods()
            {
                return new[]
                {
                    new AdaptHelper.AdaptMethod { Name = "MergeFrom", ParamCount = 1 },
                    new AdaptHelper.AdaptMethod { Name = "WriteTo", ParamCount = 1 },
                    new AdaptHelper.AdaptMethod { Name = "CalculateSize", ParamCount = 0 },
                    new AdaptHelper.AdaptMethod { Name = "get_Descriptor", ParamCount = 0 }
                };
            }

            public void MergeFrom(CodedInputStream input)
            {
                Invoke(0, input);
            }

            public void WriteTo(CodedOutputStream output)
            {
                Invoke(1, output);
            }

            public int CalculateSize()
            {
                // The script's return arrives as object and is unboxed. Anything but a boxed int
                // throws here.
                return (int)Invoke(2);
            }

            public MessageDescriptor Descriptor
            {
                get
                {
                    return (MessageDescriptor)Invoke(3);
                }
            }
        }
    }
}
