/*
 * Bindable object with one untyped Data property backed by DataProperty, so any value can be bound
 * into it and read or bound from it.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    public class BindingProxy : BindableObject
    {
        public static readonly BindableProperty DataProperty = BindableProperty.Create(nameof(Data), typeof(object), typeof(BindingProxy));

        public object Data
        {
            get
            {
                return GetValue(DataProperty);
            }
            set
            {
                SetValue(DataProperty, value);
            }
        }
    }
}
