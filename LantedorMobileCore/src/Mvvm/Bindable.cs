/*
 * Adds a SetProperty overload that runs a coercion step before storing and notifying.
 */
using System;
using System.Runtime.CompilerServices;

namespace Lantedor.Mobile.Core.Mvvm
{
    public abstract class Bindable : Prism.Mvvm.BindableBase
    {
        protected virtual bool SetProperty<T>(ref T storage, T value, Action onChanged, Func<T, T> onCoerce, [CallerMemberName] string propertyName = null)
        {
            // Equality is checked on the raw value before coercion and base.SetProperty compares
            // again, so with storage 10 and value 15 clamped to 10, nothing is stored or raised.
            if (Equals(storage, value))
                return false;

            if (onCoerce != null)
                value = onCoerce(value);

            return base.SetProperty(ref storage, value, onChanged, propertyName);
        }
    }
}
