// A stand-in for Prism.Core on this machine: the common part of the delegate commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _synchronizationContext;
        private readonly HashSet<string> _observedPropertiesExpressions = new HashSet<string>();
        private readonly List<PropertyObserver> _observers = new List<PropertyObserver>();

        protected DelegateCommandBase()
        {
            _synchronizationContext = SynchronizationContext.Current;
        }

        public virtual event EventHandler CanExecuteChanged;

        void ICommand.Execute(object parameter) => Execute(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        protected abstract void Execute(object parameter);

        protected abstract bool CanExecute(object parameter);

        /// <summary>
        /// Raised on the context the command was made on, when there was one.
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
                return;

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// Watches each property along the expression (() => A.B.C); any change raises
        /// CanExecuteChanged. An expression is observed once.
        /// </summary>
        protected internal void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            if (!_observedPropertiesExpressions.Add(propertyExpression.ToString()))
                throw new ArgumentException($"{propertyExpression} is already being observed.", nameof(propertyExpression));

            _observers.Add(new PropertyObserver(propertyExpression.Body, RaiseCanExecuteChanged));
        }

        private sealed class PropertyObserver
        {
            private readonly object _root;
            private readonly List<MemberInfo> _members = new List<MemberInfo>();
            private readonly Action _onChanged;
            private readonly List<(INotifyPropertyChanged Owner, PropertyChangedEventHandler Handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

            public PropertyObserver(Expression body, Action onChanged)
            {
                _onChanged = onChanged;
                var expression = body;
                while (expression is MemberExpression member)
                {
                    _members.Insert(0, member.Member);
                    expression = member.Expression;
                }

                if (!(expression is ConstantExpression constant))
                    throw new NotSupportedException("Only property chains that start from a constant or this are observed.");

                _root = constant.Value;
                Subscribe();
            }

            private void Subscribe()
            {
                foreach (var (owner, handler) in _subscriptions)
                    owner.PropertyChanged -= handler;
                _subscriptions.Clear();

                var current = _root;
                foreach (var member in _members)
                {
                    if (current == null)
                        break;

                    // An owner without INotifyPropertyChanged is passed over here; the real Prism
                    // observer throws InvalidOperationException for it.
                    if (current is INotifyPropertyChanged notifier)
                    {
                        var name = member.Name;
                        PropertyChangedEventHandler handler = (s, e) =>
                        {
                            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            {
                                Subscribe();
                                _onChanged();
                            }
                        };
                        notifier.PropertyChanged += handler;
                        _subscriptions.Add((notifier, handler));
                    }

                    current = member is PropertyInfo property
                        ? property.GetValue(current)
                        : ((FieldInfo)member).GetValue(current);
                }
            }
        }
    }
}
