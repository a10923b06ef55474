/*
 * Code-behind for a XAML-defined page that does nothing beyond building its markup-declared UI
 * when constructed.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Lantedor.Mobile.Client;

namespace Lantedor.Mobile.Application.Pages.Views
{ 
    public partial class TestNetworkPage : ExtendedContentPage
    {
        public TestNetworkPage()
        {
            // Loads the markup for this partial class, so its controls exist only after this call.
            InitializeComponent();
        }
    }
}
