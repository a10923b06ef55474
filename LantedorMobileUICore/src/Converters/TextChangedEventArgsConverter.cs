/*
 * Unwraps TextChangedEventArgs to the new text, so a command bound to the event receives the
 * entered string.
 */
using Lantedor.Mobile.Core.Converter;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Converters
{
    public sealed class TextChangedEventArgsConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var eventArgs = value as TextChangedEventArgs;
            // Null or any other type throws an ArgumentException instead of yielding a default.
            if(eventArgs == null)
            {
                throw new ArgumentException("Expected value to be of type TextChangedEventArgs", nameof(value));
            }

            return eventArgs.NewTextValue;
        }
    }
}
