/*
 * Code-behind for a Xamarin.Forms page tagged with a feature-availability attribute; its
 * constructor only builds the view declared in XAML.
 */
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Workspace.Attributes;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    [FeatureAvailability("{46841ea7-7379-4f48-a061-2ae371a10e4b}")]
    public partial class LatestActivityPage : ExtendedContentPage
    {
        public LatestActivityPage()
        {
            // Loads the XAML-declared element tree; without this call the page shows none of its
            // markup-defined controls.
            InitializeComponent();
        }
    }
}
