// Replaces CodeControl's Message: typed and named messages delivered at once to every matching listener.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeControl
{
    /// <summary>
    /// Keeps one static listener list, cleared on engine reset. A send snapshots the matching
    /// listeners under the lock and calls them outside it, so a handler may add or remove
    /// listeners. A typed send reaches listeners of the message's own type or of any base type.
    /// </summary>
    public class Message
    {
        class Listener
        {
            public string Name;      // null for typed listeners
            public Type Type;        // null for plain named listeners (Action)
            public Delegate Handler;
            public Action<Message> Invoke;
            public bool Removed;
        }

        static readonly List<Listener> listeners = new List<Listener>();

        static Message()
        {
            UnityEngine.EngineLoop.OnReset += () => { lock (listeners) listeners.Clear(); };
        }

        public static void AddListener<T>(Action<T> handler) where T : Message { Add(null, typeof(T), handler, m => handler((T)m)); }

        public static void AddListener<T>(string name, Action<T> handler) where T : Message { Add(name, typeof(T), handler, m => handler((T)m)); }

        public static void AddListener(string name, Action handler) { Add(name, null, handler, m => handler()); }

        public static void RemoveListener<T>(Action<T> handler) where T : Message { Remove(null, typeof(T), handler); }

        public static void RemoveListener<T>(string name, Action<T> handler) where T : Message { Remove(name, typeof(T), handler); }

        public static void RemoveListener(string name, Action handler) { Remove(name, null, handler); }

        public static void Send<T>(T message) where T : Message
        {
            Dispatch(l => l.Name == null && l.Type.IsInstanceOfType(message), message);
        }

        public static void Send<T>(string name, T message) where T : Message
        {
            Dispatch(l => l.Name == name && (l.Type == null || l.Type.IsInstanceOfType(message)), message);
        }

        public static void Send(string name)
        {
            Dispatch(l => l.Name == name && l.Type == null, null);
        }

        static void Add(string name, Type type, Delegate handler, Action<Message> invoke)
        {
            if (handler == null) return;
            lock (listeners) listeners.Add(new Listener { Name = name, Type = type, Handler = handler, Invoke = invoke });
        }

        static void Remove(string name, Type type, Delegate handler)
        {
            lock (listeners)
            {
                int i = listeners.FindIndex(l => l.Name == name && l.Type == type && Equals(l.Handler, handler));
                if (i < 0) return;
                listeners[i].Removed = true;
                listeners.RemoveAt(i);
            }
        }

        // Listeners added while sending wait for the next send; listeners removed meanwhile are skipped.
        static void Dispatch(Func<Listener, bool> match, Message message)
        {
            List<Listener> found;
            lock (listeners) found = listeners.Where(match).ToList();
            foreach (var l in found)
                if (!l.Removed) l.Invoke(message);
        }
    }
}
