// Stand-in for ILRuntime: the AppDomain that loads the hot-fix assembly and keeps the binding tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    /// <summary>
    /// The hot-fix assembly is a real .NET assembly here: LoadAssembly loads it and Invoke calls
    /// its methods through reflection instead of interpreting IL. Redirections and field accessors
    /// are kept in the tables below.
    /// </summary>
    public class AppDomain
    {
        readonly List<Assembly> scriptAssemblies = new List<Assembly>();
        readonly Dictionary<MethodBase, CLRRedirectionDelegate> redirections = new Dictionary<MethodBase, CLRRedirectionDelegate>();
        readonly Dictionary<FieldInfo, CLRFieldGetterDelegate> fieldGetters = new Dictionary<FieldInfo, CLRFieldGetterDelegate>();
        readonly Dictionary<FieldInfo, CLRFieldSetterDelegate> fieldSetters = new Dictionary<FieldInfo, CLRFieldSetterDelegate>();
        // Script types by full name.
        readonly Dictionary<string, ILType> loadedTypes = new Dictionary<string, ILType>();

        public IReadOnlyDictionary<MethodBase, CLRRedirectionDelegate> Redirections => redirections;

        public IReadOnlyDictionary<FieldInfo, CLRFieldGetterDelegate> FieldGetters => fieldGetters;

        public IReadOnlyDictionary<FieldInfo, CLRFieldSetterDelegate> FieldSetters => fieldSetters;

        /// <summary>Loads the script assembly from the stream and lists its types.</summary>
        public void LoadAssembly(Stream stream)
        {
            Assembly assembly = Assembly.Load(ReadAll(stream));
            scriptAssemblies.Add(assembly);
            foreach (Type type in assembly.GetTypes())
            {
                loadedTypes[type.FullName] = new ILType(type, this);
            }
        }

        ILType GetType(string fullname)
        {
            ILType type;
            loadedTypes.TryGetValue(fullname, out type);
            return type;
        }

        /// <summary>Creates an object of a script type with the constructor that takes args.</summary>
        public ILTypeInstance Instantiate(string type, object[] args = null)
        {
            ILType ilType = GetType(type);
            object instance = Activator.CreateInstance(ilType.ReflectionType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Unwrap(args), null);
            return new ILTypeInstance(ilType, instance);
        }

        /// <summary>
        /// Calls the method of a script type that has this name and as many parameters as p
        /// holds; instance is null for a static method.
        /// </summary>
        public object Invoke(string type, string method, object instance, params object[] p)
        {
            ILType t = GetType(type);
            if (t == null)
            {
                throw new TypeLoadException("script type not loaded: " + type);
            }
            IMethod m = t.GetMethod(method, p == null ? 0 : p.Length);
            if (m == null)
            {
                throw new MissingMethodException(type, method);
            }
            return Invoke(m, instance, p);
        }

        /// <summary>Calls the script method m on instance (a script object, or null for a static method).</summary>
        public object Invoke(IMethod m, object instance, params object[] p)
        {
            MethodBase method = ((ILMethod)m).Method;
            try
            {
                return method.Invoke(Unwrap(instance), Unwrap(p));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public void RegisterCLRMethodRedirection(MethodBase mi, CLRRedirectionDelegate func)
        {
            redirections[mi] = func;
        }

        public void RegisterCLRFieldGetter(FieldInfo f, CLRFieldGetterDelegate getter)
        {
            fieldGetters[f] = getter;
        }

        public void RegisterCLRFieldSetter(FieldInfo f, CLRFieldSetterDelegate setter)
        {
            fieldSetters[f] = setter;
        }

        /// <summary>Kept nowhere: host fields are read and written here only through the getters and setters.</summary>
        public void RegisterCLRFieldBinding(FieldInfo f, CLRFieldBindingDelegate copyToStack, CLRFieldBindingDelegate assignFromStack)
        {
        }

        /// <summary>
        /// Kept nowhere: the hot-fix is real .NET here, so its classes derive from host types
        /// directly and need no adaptor.
        /// </summary>
        public void RegisterCrossBindingAdaptor(CrossBindingAdaptor adaptor)
        {
        }

        internal bool IsScriptType(Type type)
        {
            return scriptAssemblies.Contains(type.Assembly);
        }

        static object Unwrap(object o)
        {
            ILTypeInstance instance = o as ILTypeInstance;
            return instance != null ? instance.Instance : o;
        }

        static object[] Unwrap(object[] p)
        {
            if (p == null)
            {
                return null;
            }
            object[] result = new object[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                result[i] = Unwrap(p[i]);
            }
            return result;
        }

        static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
