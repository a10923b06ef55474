/*
 * Code-behind for a XAML-compiled content view; its constructor only loads the markup through
 * InitializeComponent.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MCLicenseControl : ExtendedContentView
    {
        public MCLicenseControl()
        {
            InitializeComponent();
        }
    }
}
