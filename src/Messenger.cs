/*
 * Keeps one multicast delegate per event name. Adding combines a listener into it, and removing
 * takes the listener out and drops the name once none is left. Broadcasting casts the stored
 * delegate to Callback or Callback<T> and invokes it. The first add also creates a MessengerHelper
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named events with no or one argument. A MessengerHelper is made on first use, so every scene
/// load clears the listeners.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
    private static MessengerHelper helper;

    private static void OnListenerAdding(string eventType, Delegate listener)
    {
        if (helper == null)
        {
            // Unity's == reports a destroyed object as null, so if the helper object has been
            // destroyed, the next add makes a new one.
            helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
        }
        Delegate d;
        eventTable.TryGetValue(eventType, out d);
        // A name is bound to one signature; adding another throws.
        if (d != null && d.GetType() != listener.GetType())
        {
            throw new InvalidOperationException("Listener of another signature for event " + eventType);
        }
        eventTable[eventType] = Delegate.Combine(d, listener);
    }

    private static void OnListenerRemoving(string eventType, Delegate listener)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            d = Delegate.Remove(d, listener);
            // Dropping the empty entry lets the name later take listeners of another signature.
            // Delegate.Remove takes out only the last copy, so a listener added twice must be
            // removed twice.
            if (d == null) eventTable.Remove(eventType);
            else eventTable[eventType] = d;
        }
    }

    public static void AddListener(string eventType, Callback handler) { OnListenerAdding(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { OnListenerAdding(eventType, handler); }
    public static void RemoveListener(string eventType, Callback handler) { OnListenerRemoving(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { OnListenerRemoving(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        Delegate d;
        // Names with no listeners do nothing. A broadcast whose arity or argument type differs
        // from the listeners' fails the cast with InvalidCastException.
        if (eventTable.TryGetValue(eventType, out d))
        {
            ((Callback)d)();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            ((Callback<T>)d)(arg1);
        }
    }

    public static void Cleanup()
    {
        eventTable.Clear();
    }
}
