/*
 * Page hosting AccessReportPageViewModel, with its layout compiled from XAML; the descriptor's
 * PageType points here.
 */
using Lantedor.Mobile.AccessControl.Pages.ViewModels;
using Lantedor.Mobile.Core.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessReportPage : ContentPageBase<AccessReportPageViewModel>
    {
        public AccessReportPage()
        {
            InitializeComponent();
        }
    }
}
