/*
 * Debug overlay that keeps incoming string messages in an in-memory list. Messages arrive through
 * MessageReceiver or the three purchase callbacks. Each GUI pass redraws the list as one label
 * above a column of buttons, and the Clear button empties it.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class PluginReciver : MonoBehaviour
{
    List<String> messages = new List<String>();

    public void Awake()
    {
        
    }
    public void MessageReceiver(string message)
    {
        messages.Add(message);
    }
    public void OnGUI()
    {
        // The label is rebuilt every OnGUI call, with each message followed by a newline. The box
        // spans y=10 to 610, so it reaches into the button column that starts at y=500.
        string label = String.Empty;
        foreach (string msg in messages)
        {
            label += msg + "\n";
        }
        GUI.Label(new Rect(10f, 10f, Screen.width - 20, 600), label);
        if (GUI.Button(new Rect(10f, 500f, 300f, 100f), "SetUp"))
        {
        }
        if (GUI.Button(new Rect(10f, 600f, 300f, 100f), "RestorePurchases"))
        {
        }
        if (GUI.Button(new Rect(10f, 700f, 300f, 100f), "ConsumableProd"))
        {
        }
        if (GUI.Button(new Rect(10f, 800f, 300f, 100f), "Nonconsumable"))
        {
        }
        if (GUI.Button(new Rect(10f, 900f, 300f, 100f), "Subscription"))
        {
        }
        if (GUI.Button(new Rect(10f, 1000f, 300f, 100f), "Clear"))
        {
            messages.Clear();
        }
    }

    /// <summary>
    /// The nonconsumable, consumable and subscription callbacks all feed the same list, so their
    /// output is interleaved in arrival order.
    /// </summary>
    public void NonconsumableCallback(string data)
    {
        MessageReceiver(data);
    }

    public void ConsumableCallback(string data)
    {
        MessageReceiver(data);
    }

        public void SubscriptionCallback(string data)
    {
        MessageReceiver(data);
    }
}
