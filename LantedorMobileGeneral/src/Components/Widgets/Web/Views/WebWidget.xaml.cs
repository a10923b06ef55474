/*
 * Code-behind for the web widget view; it only loads its XAML and leaves all behaviour to the
 * attached WebWidgetViewModel.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Components.Widgets.Web.ViewModels;
using Xamarin.Forms.Xaml;
using Widget = Lantedor.Mobile.Windows.Controls.Widgets.Views.Widget;

namespace Lantedor.Mobile.General.Components.Widgets.Web.Views
{
    [AttachedViewModel(typeof(WebWidgetViewModel))]
    public partial class WebWidget
    {
        public WebWidget()
        {
            InitializeComponent();
        }
    }
}
