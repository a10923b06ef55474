/*
 * Code-behind for the user widget view, which sets its minimum height according to whether quick
 * send is available.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.General.Components.Widgets.User.ViewModels;
using Xamarin.Forms.Xaml;
using Widget = Lantedor.Mobile.Windows.Controls.Widgets.Views.Widget;

namespace Lantedor.Mobile.General.Components.Widgets.User.Views
{
    [AttachedViewModel(typeof(UserWidgetViewModel))]
    public partial class UserWidget
    {
        public UserWidget()
        {
            InitializeComponent();
        }
        protected sealed override void OnViewModelChanged()
        {
            base.OnViewModelChanged();

            if (ViewModel is UserWidgetViewModel viewModel)
            {
                // Without quick send, QuickTaskHeight is set to 70; otherwise it keeps its current
                // value, and MinimumHeightRequest follows it in both cases.
                if (!viewModel.QuickSendAvailable)
                    QuickTaskHeight = 70;
                
            }
            MinimumHeightRequest = QuickTaskHeight;
        }
    
    }
}
