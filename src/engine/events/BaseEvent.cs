using System;
using System.Collections.Generic;

namespace engine.events
{
    /// <summary>
    /// Handlers kept per key; the key may be any value (usually an enum member).
    /// </summary>
    public class KeyedEvent<THandler> where THandler : Delegate
    {
        private readonly Dictionary<object, List<THandler>> _handlers = new Dictionary<object, List<THandler>>();

        public void Subscribe<TKey>(THandler handler, TKey key)
        {
            List<THandler> list;
            if (!_handlers.TryGetValue(key, out list))
            {
                _handlers[key] = list = new List<THandler>();
            }
            list.Add(handler);
        }

        public void Unsubscribe<TKey>(THandler handler, TKey key)
        {
            List<THandler> list;
            if (_handlers.TryGetValue(key, out list))
            {
                list.Remove(handler);
            }
        }

        public bool Contains<TKey>(THandler handler, TKey key)
        {
            List<THandler> list;
            return _handlers.TryGetValue(key, out list) && list.Contains(handler);
        }

        /// <summary>
        /// A copy of the key's handlers, so handlers may (un)subscribe while they are called.
        /// </summary>
        protected internal THandler[] Handlers(object key)
        {
            List<THandler> list;
            return _handlers.TryGetValue(key, out list) ? list.ToArray() : new THandler[0];
        }
    }

    /// <summary>
    /// Keyed event whose handlers take one argument.
    /// </summary>
    public class BaseEvent<TArg> : KeyedEvent<Action<TArg>>
    {
        public void Dispatch<TKey>(TArg arg, TKey key)
        {
            foreach (var handler in Handlers(key))
            {
                handler(arg);
            }
        }
    }

    /// <summary>
    /// Keyed event whose handlers take no argument.
    /// </summary>
    public class BaseEvent : KeyedEvent<Action>
    {
        public void Dispatch<TKey>(TKey key)
        {
            foreach (var handler in Handlers(key))
            {
                handler();
            }
        }
    }
}
