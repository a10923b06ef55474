/*
 * Base for editable rows that keep Value in a bindable property, so controls can bind to it
 * two-way and each change raises Modified. The non-generic interface view casts to T when set.
 */
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls
{
    public abstract class ValueSectionRowBase<T> : SectionRowBase, IValueSectionRow<T>
    {
        public T Value
        {
            get => (T) GetValue(ValueProperty); set => SetValue(ValueProperty, value);
        }

        object IValueSectionRow.Value
        {
            // Setting an object that is not a T makes this cast throw.
            get => Value; set => Value = (T) value;
        }

        public event EventHandler Modified;

        protected ValueSectionRowBase()
        {
        }

        protected ValueSectionRowBase(string title, T value)
        {
            Title = title;
            // The constructor sets Value through SetValue as well, before any Modified handler can
            // be attached.
            Value = value;
        }

        /// <summary>
        /// OnModified is the property-changed callback, so Modified fires when a set actually
        /// changes the stored value.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(T),
            typeof(ValueSectionRowBase<T>), default(T), BindingMode.TwoWay, null, OnModified);

        private void OnModified()
        {
            Modified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The static callback forwards to the instance, so handlers receive the row as sender.
        /// </summary>
        private static void OnModified(BindableObject bindable, object oldValue, object newValue)
        {
            ((bindable as ValueSectionRowBase<T>))?.OnModified();
        }
    }
}
