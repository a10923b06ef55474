/*
 * Code-behind of a tabbed developer-mode page whose constructor only builds its compiled XAML
 * layout through InitializeComponent.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Application.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DevModeMainPage : TabbedPage
    {
        public DevModeMainPage()
        {
            InitializeComponent();
        }
    }
}
