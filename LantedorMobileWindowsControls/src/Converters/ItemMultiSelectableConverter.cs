using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lantedor.Mobile.Windows.Controls.Converters
{
    /// <summary>
    /// Converts an item entity to a boolean.
    /// It is used in the "select entity type(s)" page to allow multi-selection.
    /// </summary>
    public class ItemMultiSelectableConverter : OneWayValueConverter
    {
        /// <inheritdoc/>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IList<string> list;
            // True only when the value is an entity item, the parameter is a BindingProxy whose
            // Data is a list of strings, and that list holds the item's entity type; any failed
            // check gives false.
            return value is IEntityItem item &&
                   parameter is BindingProxy proxy &&
                   (list = proxy.Data as IList<string>) != null &&
                   list.Contains(item.Entity.EntityType);
        }
    }
}
