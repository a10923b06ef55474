/*
 * Holds an untyped key and value whose setters hand the backing field and property name to the
 * inherited SetProperty.
 */
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class BindableKeyValuePair : Bindable
    {
        private object _key;
        public object Key { get => _key; set { SetProperty(ref _key, value, nameof(Key)); } }

        private object _value;
        public object Value { get => _value; set { SetProperty(ref _value, value, nameof(Value)); } }

        public BindableKeyValuePair(object key, object value)
        {
            // Assigns through the setters rather than the fields, so SetProperty also runs for the
            // initial values.
            Key = key;
            Value = value;
        }
    }
}
