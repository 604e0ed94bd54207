/*
 * Static events keyed by a type: every event type has its own list of listeners.
 */
using System;
using System.Collections.Generic;

namespace Pelnelin
{
    public class DalEvent<TEvent>
    {
        static readonly List<Action> listeners = new List<Action>();

        public static void Register(Action listener) {
            listeners.Add(listener);
        }

        public static void Unregister(Action listener) {
            listeners.Remove(listener);
        }

        public static void Fire() {
            foreach (var listener in listeners.ToArray()) {
                listener();
            }
        }
    }

    public class DalEvent<TEvent, TArg>
    {
        static readonly List<Action<TArg>> listeners = new List<Action<TArg>>();

        public static void Register(Action<TArg> listener) {
            listeners.Add(listener);
        }

        public static void Unregister(Action<TArg> listener) {
            listeners.Remove(listener);
        }

        public static void Fire(TArg arg) {
            foreach (var listener in listeners.ToArray()) {
                listener(arg);
            }
        }
    }
}
