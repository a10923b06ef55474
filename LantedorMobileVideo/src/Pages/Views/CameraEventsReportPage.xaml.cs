using Lantedor.Mobile.UI.Core.Components;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    [XamlFilePathAttribute("Pages/CameraEventsReportPage.xaml")]
    public partial class CameraEventsReportPage : ExtendedContentPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private ExtendedContentPage ctl;

        public CameraEventsReportPage()
        {
            this.InitializeComponent();
        }
    }
}
