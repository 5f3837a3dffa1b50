/*
 * Routes calls to a Java-side plugin object for the Android build of PluginInterface. Each
 * CallNativeCode call fetches an object through CallStaticNativeCode with the member name
 * "instance", invokes the named function on it, and disposes the wrapper when the using block
 * ends. The generic forms return the function's result as T. The two-argument CallStaticNativeCode
 * overload forwards to the params form with an empty array.
 */
using UnityEngine;
using System;


public class PluginInterfaceAndroid : PluginInterface
{
    public PluginInterfaceAndroid()
    {
        
    }
    
    /// <summary>
    /// Fetches a new wrapper on every call instead of caching one, so no Java reference outlives
    /// the call. With no args, it uses the Call overload that passes no argument array.
    /// </summary>
    private void CallNativeCode(String javaClass, String functionName, params System.Object[] args)
    {
        if (args.Length > 0)
        {
            using (AndroidJavaObject pluginClass = CallStaticNativeCode<AndroidJavaObject>(javaClass, "instance"))
            {
                pluginClass.Call(functionName, args);
            }
        }
        else
        {
            using (AndroidJavaObject pluginClass = CallStaticNativeCode<AndroidJavaObject>(javaClass, "instance"))
            {
                pluginClass.Call(functionName);
            }
        }
    }

    /// <summary>
    /// Follows the same path as the void form, but returns the function's result converted to T by
    /// AndroidJavaObject.Call&lt;T&gt;.
    /// </summary>
    private T CallNativeCode<T>(String javaClass, String functionName, params System.Object[] args)
    {
        if (args.Length > 0)
        {
            using (AndroidJavaObject pluginClass = CallStaticNativeCode<AndroidJavaObject>(javaClass, "instance"))
            {
                return pluginClass.Call<T>(functionName, args);
            }
        }
        else
        {
            using (AndroidJavaObject pluginClass = CallStaticNativeCode<AndroidJavaObject>(javaClass, "instance"))
            {
                return pluginClass.Call<T>(functionName);
            }
        }
    }

    private void CallStaticNativeCode(string javaClass, string functionName, params object[] args)
    {
    }

    /// <summary>
    /// Lets callers omit arguments; the call resolves to the params overload with a zero-length
    /// array.
    /// </summary>
    private T CallStaticNativeCode<T>(String javaClass, String functionName)
    {
        return CallStaticNativeCode<T>(javaClass, functionName, new System.Object[0]);
    }

    private T CallStaticNativeCode<T>(String javaClass, String functionName, params System.Object[] args)
    {
        return default(T);
    }
}
