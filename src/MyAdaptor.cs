/*
 * Base class for adaptors through which CLR code calls methods of an interpreted ILRuntime
 * instance. A subclass lists its target methods in GetAdaptMethods. Invoke(index, args) resolves
 * the entry at that index against the instance's type through AdaptHelper.GetMethod, then runs it
 * on the instance through the stored AppDomain.
 */
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.Method;
using System;

public abstract class MyAdaptor : ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType
{
    protected ILRuntime.Runtime.Enviorment.AppDomain AppDomain { get; set; }

    protected MyAdaptor(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
    {
        AppDomain = appdomain;
        _instance = instance;
    }

    protected ILRuntime.Runtime.Intepreter.ILTypeInstance _instance;

    public ILRuntime.Runtime.Intepreter.ILTypeInstance ILInstance
    {
        get
        {
            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    private AdaptHelper.AdaptMethod[] _methods;

    protected object Invoke(int index, params object[] p)
    {
        // The list is built on the first Invoke and then kept for the adaptor's lifetime.
        if (_methods == null)
        {
            _methods = GetAdaptMethods();
        }

        // The index is a position in the GetAdaptMethods array; an index outside it throws
        // IndexOutOfRangeException.
        var method = _instance.Type.GetMethod(_methods[index]);
        return AppDomain.Invoke(method, _instance, p);
    }

    /// <summary>
    /// 供子类列出需要反射的方法
    /// 比如
    /// protected override AdaptHelper.AdaptMethod[] GetAdaptMethods()
    /// {
    ///     return new[]
    ///     {
    ///         new AdaptHelper.AdaptMethod {Name = "SomeMethod", ParamCount= 2}//第0个
    ///     };
    /// }
    /// </summary>
    /// <returns></returns>
    protected abstract AdaptHelper.AdaptMethod[] GetAdaptMethods();
}
