/*
 * Adapts the untyped IValueConverter calls made by Xamarin.Forms bindings to typed Convert and
 * ConvertBack overrides. The target type, parameter and culture are ignored.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Converter
{
    /// <summary>
    /// Typed converter: bindings go through Convert(TFrom) and, when overridden, ConvertBack(TTo).
    /// </summary>
    public abstract class ValueConverter<TFrom, TTo> : IValueConverter
    {
        public abstract TTo Convert(TFrom value);

        public virtual TFrom ConvertBack(TTo value)
        {
            throw new NotSupportedException($"{GetType().Name} converts one way only.");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a TFrom, null included, gives default(TTo) without calling
            // Convert. For example, null bound to a ValueConverter<string, bool> gives false.
            return value is TFrom from ? Convert(from) : default(TTo);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The same type test applies on the way back: a value that is not a TTo gives
            // default(TFrom) without calling ConvertBack.
            return value is TTo to ? ConvertBack(to) : default(TFrom);
        }
    }
}
