/*
 * Resolves and caches methods of interpreted types for cross-binding adaptors. GetMethod looks a
 * method up by name and parameter count, stores it in the AdaptMethod it was given, and returns it
 * on later calls without another lookup. A failed lookup throws an exception.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.TypeSystem;

public static class AdaptHelper
{
    /// <summary>
    /// 获取方法
    /// </summary>
    /// <param name="type"></param>
    /// <param name="m"></param>
    /// <returns></returns>
    public static IMethod GetMethod(this ILType type, AdaptMethod m)
    {
        // The cached method is returned whatever type is passed, so each AdaptMethod keeps the
        // first method it resolved.
        if (m.Method != null)
        {
            return m.Method;
        }

        m.Method = type.GetMethod(m.Name, m.ParamCount);
        if (m.Method == null)
        {
            // The message names the first CLR base type if there is one, otherwise the first CLR
            // interface, otherwise nothing.
            string baseTypeStr = "";
            if (type.FirstCLRBaseType != null)
            {
                baseTypeStr = type.FirstCLRBaseType.FullName;
            }
            else if (type.FirstCLRInterface != null)
            {
                baseTypeStr = type.FirstCLRInterface.FullName;
            }
            throw new System.Exception(string.Format("can't find the method: {0}.{1}:{2}, paramCount={3}", type.FullName, m.Name, baseTypeStr, m.ParamCount));
        }

        return m.Method;
    }

    /// <summary>
    /// 一个方法的实体
    /// </summary>
    public class AdaptMethod
    {
        /// <summary>
        /// 方法名
        /// </summary>
        public string Name;

        /// <summary>
        /// 方法参数个数
        /// </summary>
        public int ParamCount;

        /// <summary>
        /// 方法对象
        /// </summary>
        public IMethod Method;
    }
}
