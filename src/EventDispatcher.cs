/*
 * Lets any thread queue a named event, while OnTick, run by Main each frame, hands events to
 * listeners in queue order. Only the queue is locked; the listener table has no lock, and
 * listeners run inside OnTick.
 */
using System;
using System.Collections.Generic;
using LuaFramework;

/// <summary>
/// 事件分发  DispatchEvent 可在任意线程排队，OnTick 在主线程派发给监听者
/// </summary>
public class EventDispatcher
{
    private static EventDispatcher instance;
    private readonly Dictionary<string, List<Action<EventBase>>> listeners = new Dictionary<string, List<Action<EventBase>>>();
    private readonly Queue<EventBase> queue = new Queue<EventBase>();

    public static EventDispatcher Instance()
    {
        lock (typeof(EventDispatcher))
        {
            if (instance == null)
            {
                instance = new EventDispatcher();
            }
            return instance;
        }
    }

    /// <summary>
    /// No duplicate check: a listener added twice runs twice per event, and one Unregist call
    /// removes one copy.
    /// </summary>
    public void RegistEventListener(string eventName, Action<EventBase> listener)
    {
        if (!listeners.ContainsKey(eventName))
        {
            listeners[eventName] = new List<Action<EventBase>>();
        }
        listeners[eventName].Add(listener);
    }

    public void UnregistEventListener(string eventName, Action<EventBase> listener)
    {
        if (listeners.ContainsKey(eventName))
        {
            listeners[eventName].Remove(listener);
        }
    }

    public void DispatchEvent(string eventName, object value)
    {
        lock (queue)
        {
            queue.Enqueue(new EventBase(eventName, value));
        }
    }

    /// <summary>
    /// Dequeues one event at a time under the lock and calls listeners outside it, so a listener
    /// may dispatch more; those are handled in this same call, as the loop runs until the queue is
    /// empty. Events with no listener are dropped.
    /// </summary>
    public void OnTick()
    {
        while (true)
        {
            EventBase eb;
            lock (queue)
            {
                if (queue.Count == 0) return;
                eb = queue.Dequeue();
            }
            List<Action<EventBase>> list;
            if (!listeners.TryGetValue(eb.sEventName, out list)) continue;
            // Loops over a copy, so listeners may add or remove listeners; one that throws is
            // logged and the rest still run.
            foreach (Action<EventBase> listener in list.ToArray())
            {
                try
                {
                    listener(eb);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }
    }
}
