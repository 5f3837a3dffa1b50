/*
 * iOS variant of PluginInterface that adds only an empty constructor.
 */
using UnityEngine;

using System.Runtime.InteropServices;   //OiS DllImport


public class PluginInterfaceIOS : PluginInterface
{
    public PluginInterfaceIOS()
    {
        
    }

    
}
