/*
 * Code-behind for a XAML-defined resource dictionary whose constructor fills it from its markup.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Maps.Data;
using Lantedor.Mobile.UI.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Maps.DataTemplates
{
    public partial class MapPresetSelectionTemplate : ResourceDictionary
    {
        public MapPresetSelectionTemplate()
        {
            // Loads the XAML-declared resources; without it the dictionary stays empty.
            InitializeComponent();
        }
    }
}
