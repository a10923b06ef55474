using System;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.Generic;
using Lantedor.Mobile.Core.Helpers;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.Views
{
    /// <summary>
    /// This IEntityBrowser control will expose one page to browse, do a search, filter and choose an entity that's linked to that IEntityBrowser.
    /// It's to use when your feature needs to select an entity (Mobile camera, Mobile server, Areas, Doors, Alarms with Incident code)
    /// </summary>
    public partial class EntityBrowserCtl : ExtendedContentView
    {
    }

    /// <summary>
    /// Converter that will decide if the entities can selected on map if the map is occupying the full size of the component.
    /// </summary>
    public class EntityAllowedSelectionConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects four bound values in this order: embedded flag, AllowedSelectionEnum,
        /// SelectionModeEnum, List&lt;string&gt;.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool first value counts as not embedded.
            bool isEmbedded = (values[0] as bool?) ?? false;
            // Direct casts throw if a value is null or of another type.
            AllowedSelectionEnum allowedSelection = (AllowedSelectionEnum)values[1];
            SelectionModeEnum selectionType = (SelectionModeEnum)values[2];
            List<string> fieldTrips = (List<string>)values[3];

            // True only when the list includes "Areas", the mode is not MultiSelection and the
            // AllowMap flag is set, and either the control is embedded or the selection equals
            // AllowAll exactly (an exact match, not a flag test).
            return fieldTrips.Contains("Areas") && ((isEmbedded || allowedSelection.Equals(AllowedSelectionEnum.AllowAll))
                && !selectionType.Equals(SelectionModeEnum.MultiSelection)
                && allowedSelection.HasFlag(AllowedSelectionEnum.AllowMap));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; nothing is written back to the sources.
            return null;
        }
    }
}
