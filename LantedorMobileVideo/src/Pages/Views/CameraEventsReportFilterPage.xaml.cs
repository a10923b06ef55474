/*
 * Xamarin.Forms code-behind whose only logic is building its XAML-declared layout.
 */
using Lantedor.Mobile.Windows.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Pages.Views
{
    public sealed partial class CameraEventsReportFilterPage : ModalContentPage
    {
        public CameraEventsReportFilterPage()
        {
            // Without this call, none of the XAML-declared controls would be created.
            InitializeComponent();
        }
    }
}
