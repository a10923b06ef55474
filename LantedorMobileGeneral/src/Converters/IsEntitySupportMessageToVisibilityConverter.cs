using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interface.Configuration;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Converters
{
    /// <summary>
    /// Converter to know if the entity supports messages, which is the case for a user.
    /// </summary>
    public class IsEntitySupportMessageToVisibilityConverter : OneWayValueConverter
    {
        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only UserEntity values give true. Every other type, and null, gives false.
            return value is UserEntity;
        }
    }
}
