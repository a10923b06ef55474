/*
 * Yields true only for a boxed Guid that is not Guid.Empty; null, Guid.Empty and any non-Guid
 * input, a Guid in string form included, give false.
 */
using Lantedor.Mobile.Core.Converter;
using System;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// Convert a <see cref="Guid" /> into a <see cref="bool" />.
    /// </summary>
    public sealed class GuidNotNullOrEmptyToBooleanConverter : OneWayValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Guid guid)
            {
                return guid != Guid.Empty;
            }

            return false;
        }
    }
}
