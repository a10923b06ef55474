/*
 * Unwraps ItemTappedEventArgs to the tapped item, so a command bound to the tap receives the item
 * itself.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class ItemTappedEventArgsConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var eventArgs = value as ItemTappedEventArgs;
            // Null or any other type throws instead of falling back to a default.
            if (eventArgs == null)
            {
                throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
            }

            return eventArgs.Item;
        }
    }
}
