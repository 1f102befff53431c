/*
 * Base class for models. Instance gives one lazily created object per type through AllInstance,
 * and each instance carries a named-event system. Handlers are added with AddEvent, removed with
 * RemoveEvent and called through DispathEvent from a subclass. If values already holds an entry
 * under the event name, a new handler is called with it at once, so a late subscriber sees the
 * stored value. Nothing in this class fills values; that is left to subclasses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace mygame.framework
{
    public class Model<T>
    {
        protected Dictionary<string, object> values;
        private Dictionary<string, object> events;

        public static T Instance
        {
            get
            {
                string key = "ins_m_" + typeof(T).Name;
                if (AllInstance.Instance.Instances.ContainsKey(key) == false)
                {
                    AllInstance.Instance.Instances[key] = System.Activator.CreateInstance(typeof(T));
                }

                return (T)AllInstance.Instance.Instances[key];
            }
        }


        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventHandler">事件处理器</param>
        public void AddEvent<TParam>(string eventName, Action<TParam> eventHandler)
        {
            if (events == null)
            {
                events = new Dictionary<string, object>(16);
            }

            if (events.ContainsKey(eventName) == false)
            {
                // Each event name maps to a List<Action<TParam>> stored as object, so using one
                // name with a different TParam fails at the cast.
                events[eventName] = new List<Action<TParam>>(16);
            }
            List<Action<TParam>> list = (List<Action<TParam>>)events[eventName];
            // A handler that is already registered returns here, so adding it again does not
            // replay the stored value.
            if (list.Contains(eventHandler) == true)
            {
                return;
            }

            // Inserting at the front and dispatching backwards runs handlers in the order they
            // were added.
            list.Insert(0, eventHandler);
            if (values != null && values.ContainsKey(eventName) == true)
            {
                eventHandler((TParam)values[eventName]);
            }
        }

        /// <summary>
        /// 注销事件
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventHandler">事件处理器</param>
        public void RemoveEvent<TParam>(string eventName, Action<TParam> eventHandler)
        {
            if (events == null)
            {
                return;
            }

            if (events.ContainsKey(eventName) == false)
            {
                return;
            }

            List<Action<TParam>> list = (List<Action<TParam>>)events[eventName];
            list.Remove(eventHandler);
            // Empty lists and an empty events dictionary are dropped, and AddEvent creates them
            // again on next use.
            if (list.Count == 0)
            {
                events.Remove(eventName);
            }

            if (events.Count == 0)
            {
                events = null;
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="param">自定义事件参数</param>
        protected void DispathEvent<TParam>(string eventName, TParam param)
        {
            if (events == null)
            {
                return;
            }

            if (events.ContainsKey(eventName) == false)
            {
                return;
            }

            List<Action<TParam>> list = (List<Action<TParam>>)events[eventName];
            // Looping backwards lets a handler remove itself during dispatch without skipping the
            // others.
            for (int i = list.Count - 1; i > -1; i--)
            {
                list[i](param);
            }
        }
    }
}
