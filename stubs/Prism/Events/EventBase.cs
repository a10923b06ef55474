// A stand-in for Prism.Core on this machine: an event of the event aggregator and its subscribers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The context UIThread subscribers are called on; set by the aggregator that made the
        /// event.
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; set; }

        internal SubscriptionToken InternalSubscribe(Delegate action, Delegate filter, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            var subscription = new Subscription(new DelegateReference(action, keepSubscriberReferenceAlive),
                filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive), threadOption);
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        /// <summary>
        /// Calls every live subscriber whose filter accepts the payload; subscribers whose target
        /// was collected are dropped.
        /// </summary>
        internal void InternalPublish(object[] arguments)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => !s.Action.IsAlive || (s.Filter != null && !s.Filter.IsAlive));
                subscriptions = _subscriptions.ToList();
            }

            foreach (var subscription in subscriptions)
            {
                var action = subscription.Action.Target;
                var filter = subscription.Filter?.Target;
                if (action == null || (subscription.Filter != null && filter == null))
                    continue;
                if (filter != null && !(bool)Invoke(filter, arguments))
                    continue;

                Dispatch(subscription.ThreadOption, () => Invoke(action, arguments));
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
        }

        internal void InternalUnsubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                var subscription = _subscriptions.FirstOrDefault(s => Equals(s.Action.Target, action));
                if (subscription != null)
                    _subscriptions.Remove(subscription);
            }
        }

        // A subscriber's exception reaches the publisher as it was thrown.
        private static object Invoke(Delegate target, object[] arguments)
        {
            try
            {
                return target.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private void Dispatch(ThreadOption threadOption, Action call)
        {
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    Task.Run(call);
                    break;
                case ThreadOption.UIThread:
                    // With no SynchronizationContext, meaning the aggregator was made on a thread
                    // without one, this stub posts a UIThread subscriber through
                    // Device.BeginInvokeOnMainThread. Prism instead throws an
                    // InvalidOperationException as soon as such a UIThread subscription is made.
                    if (SynchronizationContext != null)
                        SynchronizationContext.Post(_ => call(), null);
                    else
                        Device.BeginInvokeOnMainThread(call);
                    break;
                default:
                    call();
                    break;
            }
        }

        private sealed class Subscription
        {
            public Subscription(DelegateReference action, DelegateReference filter, ThreadOption threadOption)
            {
                Action = action;
                Filter = filter;
                ThreadOption = threadOption;
            }

            public SubscriptionToken Token { get; } = new SubscriptionToken();

            public DelegateReference Action { get; }

            public DelegateReference Filter { get; }

            public ThreadOption ThreadOption { get; }
        }

        /// <summary>
        /// Holds a delegate strongly, or only weakly through its target so that a subscriber can
        /// be collected.
        /// </summary>
        private sealed class DelegateReference
        {
            private readonly Delegate _delegate;
            private readonly WeakReference _weakTarget;
            private readonly MethodInfo _method;
            private readonly Type _delegateType;

            public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
            {
                if (keepReferenceAlive || @delegate.Target == null)
                {
                    _delegate = @delegate;
                }
                else
                {
                    _weakTarget = new WeakReference(@delegate.Target);
                    _method = @delegate.Method;
                    _delegateType = @delegate.GetType();
                }
            }

            public bool IsAlive => _delegate != null || _weakTarget.IsAlive;

            public Delegate Target
            {
                get
                {
                    if (_delegate != null)
                        return _delegate;

                    var target = _weakTarget.Target;
                    return target == null ? null : _method.CreateDelegate(_delegateType, target);
                }
            }
        }
    }
}
