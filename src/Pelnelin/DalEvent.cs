/*
 * Static events keyed by a type: every event type has its own list of listeners.
 */
using System;
using System.Collections.Generic;

namespace Pelnelin
{
    public class DalEvent<TEvent>
    {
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
