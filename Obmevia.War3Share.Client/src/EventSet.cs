/*
 * Holds many events in one dictionary, mapping each EventKey to a combined delegate. Add, Remove
 * and Raise all lock that dictionary. Raise only reads the delegate under the lock and invokes it
 * after releasing it.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// EventKey has no members, so keys compare by reference and each instance names one event.
    /// </summary>
    internal sealed class EventKey
    {
    }

    /// <summary>
    /// 一组事件
    /// </summary>
    internal sealed class EventSet
    {
        /// <summary>
        /// 添加事件
        /// </summary>
        /// <param name="eventKey"></param>
        /// <param name="handler"></param>
        public void Add(EventKey eventKey, Delegate handler)
        {
            Delegate d;
            lock (events)
            {
                events.TryGetValue(eventKey, out d);
                // A missing key leaves d null, and Delegate.Combine(null, handler) returns
                // handler, so the first add stores the handler itself.
                events[eventKey] = Delegate.Combine(d, handler);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="eventKey"></param>
        /// <param name="handler"></param>
        public void Remove(EventKey eventKey, Delegate handler)
        {
            Delegate d;
            lock (events)
            {
                if (events.TryGetValue(eventKey, out d))
                {
                    // Removing the last handler returns null, and the entry is then dropped so no
                    // key maps to null. Removing a handler that is not in the list leaves d as it
                    // was.
                    d = Delegate.Remove(d, handler);
                    if (d != null)
                    {
                        events[eventKey] = d;
                    }
                    else
                    {
                        events.Remove(eventKey);
                    }
                }
            }
        }

        /// <summary>
        /// 引发事件
        /// </summary>
        /// <param name="eventKey"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Raise(EventKey eventKey, object sender, EventArgs e)
        {
            Delegate d;
            lock (events)
            {
                // Delegates are immutable, so the copy read here stays fixed while handlers add or
                // remove themselves during the call. Those changes apply from the next Raise.
                events.TryGetValue(eventKey, out d);                
            }

            //移到lock以外,以便使得事件句柄可以安全的移除自己.
            //如果不这样的话,有时候可能会碰到丢事件的情况.
            if (d != null)
            {
                // Handlers run in the order they were added. An exception from one arrives wrapped
                // in a TargetInvocationException and stops the handlers after it.
                d.DynamicInvoke(sender, e);
            }
        }

        /// <summary>
        /// Every member locks on this dictionary itself before touching it.
        /// </summary>
        private readonly Dictionary<EventKey, Delegate> events = new Dictionary<EventKey, Delegate>();
    }
}
