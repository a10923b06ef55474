/*
 * Behavior that watches each attached element's INotifyPropertyChanged binding context and calls
 * the OnPropertyChanged hook when the property named by PropertyName changes or when the element
 * gets a new context. A dictionary maps each element to the context it is currently subscribed to,
 * so that context can be unsubscribed when the element's context is replaced. Derived classes
 * override OnPropertyChanged and may read Bindables to map a context back to its element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    public class BindingBehavior<T> : BehaviorBase<T> where T : BindableObject
    {
        public static readonly BindableProperty PropertyNameProperty = BindableProperty.Create(nameof(PropertyName), typeof(string), typeof(BindingBehavior<T>), null, BindingMode.OneWay);

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        readonly Dictionary<T, INotifyPropertyChanged> _bindables = new Dictionary<T, INotifyPropertyChanged>();

        protected Dictionary<T, INotifyPropertyChanged> Bindables => _bindables;

        private void OnBindableBindingContextChanged(object sender, EventArgs e)
        {
            if (sender is T item)
            {
                // Drops the handler from the context recorded earlier, not from the element's new
                // one, which is already in place.
                if (_bindables.TryGetValue(sender as T, out INotifyPropertyChanged inpc))
                {
                    UnsubscribeBindingContext(inpc);
                }

                var context = item.BindingContext as INotifyPropertyChanged;
                SubscribeBindingContext(context);
                _bindables[item] = context;

                // Fires the hook on every context swap, even when the new context is null or not
                // INotifyPropertyChanged.
                OnPropertyChanged(context);
            }
        }

        private void OnBindingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var bindingContext = sender as INotifyPropertyChanged;
            // Events for other properties are ignored; with PropertyName null, only events whose
            // PropertyName is also null pass.
            if (bindingContext != null && e.PropertyName == PropertyName)
            {
                OnPropertyChanged(bindingContext);
            }
        }

        protected virtual void OnPropertyChanged(object bindingContext)
        {
        }

        protected override void OnAttachedTo(T bindable)
        {
            var context = bindable.BindingContext as INotifyPropertyChanged;
            SubscribeBindingContext(context);
            bindable.BindingContextChanged += OnBindableBindingContextChanged;
            // Add throws if the same element is attached again while still registered.
            _bindables.Add(bindable, context);
            base.OnAttachedTo(bindable);
        }

        protected override void OnDetachingFrom(T bindable)
        {
            _bindables.Remove(bindable);
            bindable.BindingContextChanged -= OnBindableBindingContextChanged;
            UnsubscribeBindingContext(bindable.BindingContext as INotifyPropertyChanged);
            base.OnDetachingFrom(bindable);
        }

        private void SubscribeBindingContext(INotifyPropertyChanged context)
        {
            if (context != null)
            {
                context.PropertyChanged += OnBindingContextPropertyChanged;
            }
        }

        private void UnsubscribeBindingContext(INotifyPropertyChanged context)
        {
            if (context != null)
            {
                context.PropertyChanged -= OnBindingContextPropertyChanged;
            }
        }
    }
}
