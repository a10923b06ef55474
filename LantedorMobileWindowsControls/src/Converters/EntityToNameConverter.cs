/*
 * Turns an entity or an EntityItem into display text. Cardholders and users with both names show
 * as "First Last"; other entities show their Name. Any other value shows the resource text for
 * DefaultValue.
 */
using System;
using System.Globalization;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a entity to a human friendly string.
    /// </summary>
    public sealed class EntityToNameConverter : IValueConverter
    {
        /// <summary>
        /// Gets or sets the resource key of the text returned when no name is available.
        /// </summary>
        public string DefaultValue { get; set; } = "STR_UNKNOWN";

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {   
            if (value is CardholderEntity cardholder)
            {
                // Both names must be non-empty. With FirstName "Ana" and LastName "" nothing is
                // joined here, and the checks below decide the result.
                if (!string.IsNullOrEmpty(cardholder.FirstName) && !string.IsNullOrEmpty(cardholder.LastName))
                {
                    return cardholder.FirstName + " " + cardholder.LastName;
                }
            }

            if (value is UserEntity user)
            {
                if (!string.IsNullOrEmpty(user.FirstName) && !string.IsNullOrEmpty(user.LastName))
                {
                    return user.FirstName + " " + user.LastName;
                }
            }


            // Name is returned as is, even when empty, so DefaultValue is used only when the value
            // matches none of these types.
            if (value is Entity entity)
            {
                return entity.Name;
            }
            else if (value is Data.EntityItem item)
            {
                return item.Entity.Name;
            }

            return ResourcesProvider.GetString(DefaultValue);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns null, so this converter only supports one-way bindings.
            return null;
        }
    }
}
