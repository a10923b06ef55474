/*
 * Code-behind for a XAML settings page built on ExtendedContentPage, with its markup compiled at
 * build time; the constructor only loads that markup.
 */
using Lantedor.Mobile.Application.Pages.Settings.ViewModels;
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevModeAdvancedSettingsPage : ExtendedContentPage
    {
        public DevModeAdvancedSettingsPage()
        {
            // Creates the controls declared in the paired XAML file; without this call the page
            // shows nothing.
            InitializeComponent();
        }
    }
}
