/*
 * Keeps each handler as its method plus a weak reference to its target, so subscribing does not
 * hold the subscriber alive. Raising first takes a snapshot of the live handlers under the lock,
 * dropping entries whose target was collected, then invokes them by reflection outside the lock.
 * Handlers may therefore subscribe or unsubscribe while an event is being raised. Static handlers
 * have no target and are stored with a null reference.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lantedor
{
    /// <summary>
    /// Keeps its handlers' targets through weak references, so a subscriber that is no longer used can be collected.
    /// </summary>
    public class WeakEventSource<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly List<(WeakReference Target, MethodInfo Method)> _handlers = new List<(WeakReference, MethodInfo)>();

        public void Raise(object sender, TEventArgs e)
        {
            // An exception from a handler stops the loop and surfaces wrapped in the
            // TargetInvocationException that MethodInfo.Invoke throws.
            foreach (var handler in Alive())
                handler.Method.Invoke(handler.Target, new[] { sender, e });
        }

        /// <summary>
        /// Calls every handler even when one throws; the exceptions come back together as one AggregateException.
        /// </summary>
        public void RaiseSafe(object sender, TEventArgs e)
        {
            var errors = new List<Exception>();
            foreach (var handler in Alive())
            {
                try
                {
                    handler.Method.Invoke(handler.Target, new[] { sender, e });
                }
                catch (TargetInvocationException ex)
                {
                    // Unwraps the handler's own exception. Other exception types from Invoke are
                    // not caught and end the raise.
                    errors.Add(ex.InnerException ?? ex);
                }
            }

            if (errors.Count > 0)
                throw new AggregateException(errors);
        }

        protected void SubscribeInternal(Delegate handler)
        {
            if (handler == null)
                return;

            lock (_handlers)
                _handlers.Add((handler.Target == null ? null : new WeakReference(handler.Target), handler.Method));
        }

        protected void UnsubscribeInternal(Delegate handler)
        {
            if (handler == null)
                return;

            lock (_handlers)
                _handlers.RemoveAll(h => h.Method == handler.Method && (h.Target?.Target == handler.Target));
        }

        private List<(object Target, MethodInfo Method)> Alive()
        {
            var alive = new List<(object, MethodInfo)>();
            lock (_handlers)
            {
                _handlers.RemoveAll(h => h.Target != null && !h.Target.IsAlive);
                foreach (var (target, method) in _handlers)
                {
                    var instance = target?.Target;
                    // A target collected between the purge and this read is skipped here.
                    if (target == null || instance != null)
                        alive.Add((instance, method));
                }
            }

            return alive;
        }
    }
}
