using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Pages.ViewModels;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraEventsReportPage : ExtendedContentPage
    {
        public CameraEventsReportPage()
        {
            // Loads the compiled XAML, including the event tile template; run it before touching
            // page resources.
            InitializeComponent();
        }
    }
}
