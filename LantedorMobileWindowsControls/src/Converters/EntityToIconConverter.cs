using System;
using System.Globalization;
using Lantedor.Enums;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts a entity to a monotype friendly string.
    /// </summary>
    public sealed class EntityToIconConverter : OneWayValueConverter
    {
        /// <summary>
        /// Enables thumbnail generation.
        /// </summary>
        public static bool EnableThumbnails = false;

        /// <summary>
        /// Gets or sets whether to return the icon as a string or as an object.
        /// </summary>
        public bool ReturnAsIcon { get; set; }

        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // REMOVED marks "no icon found"; it is never returned, and null is returned instead.
            var icon = Enums.Icons.REMOVED;

            if (value is Entity entity)
            {
                icon = entity.ToIcon();
            }
            else if (value is EntityItem item)
            {
                // A selected item shows a check mark instead of its entity icon.
                icon = item.IsSelected ? Enums.Icons.CHECK : item.Entity.ToIcon();
            }

            if (icon != Enums.Icons.REMOVED)
            {
                // ReturnAsIcon returns the enum value itself; otherwise the icon glyph is
                // returned.
                return ReturnAsIcon ? icon : IconExtension.GetIcon(icon);
            }

            return null;
        }
    }
}
