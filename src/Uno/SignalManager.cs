using System;
using System.Collections.Generic;

namespace Uno
{
// Class routes named signals, with or without a value, from emitters to their subscribers
    public class SignalManager
    {
        // The global signal manager, usable from any Awake
        public static SignalManager Instance { get; } = new SignalManager();

        // Handlers of each signal, in subscription order
        private Dictionary<string, List<Delegate>> m_signals = new Dictionary<string, List<Delegate>>();

        public void SubscribeToSignal(string name, Action handler)
        {
            Subscribe(name, handler);
        }

        public void SubscribeToSignal<T>(string name, Action<T> handler)
        {
            Subscribe(name, handler);
        }

        public void UnsubscribeToSignal(string name, Action handler)
        {
            Unsubscribe(name, handler);
        }

        public void UnsubscribeToSignal<T>(string name, Action<T> handler)
        {
            Unsubscribe(name, handler);
        }

        // Emits to the untyped handlers of the signal
        public void EmitSignal(string name)
        {
            foreach (Delegate handler in Handlers(name))
            {
                if (handler is Action action)
                    action();
            }
        }

        // Emits the value to the handlers that take its type
        public void EmitSignal<T>(string name, T value)
        {
            foreach (Delegate handler in Handlers(name))
            {
                if (handler is Action<T> action)
                    action(value);
            }
        }

        private void Subscribe(string name, Delegate handler)
        {
            if (!m_signals.TryGetValue(name, out List<Delegate> handlers))
            {
                handlers = new List<Delegate>();
                m_signals[name] = handlers;
            }
            handlers.Add(handler);
        }

        private void Unsubscribe(string name, Delegate handler)
        {
            if (m_signals.TryGetValue(name, out List<Delegate> handlers))
                handlers.Remove(handler);
        }

        // A snapshot, so a handler may unsubscribe itself while the signal is emitted
        private Delegate[] Handlers(string name)
        {
            return m_signals.TryGetValue(name, out List<Delegate> handlers) ? handlers.ToArray() : new Delegate[0];
        }
    }
} // end of namespace Uno
