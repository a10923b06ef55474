/*
 * Sizes a video widget from its view model and passes drawer slide requests to that view model.
 * The minimum height is set again on each view model change.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Video.Components.Widgets.ViewModels;
using Lantedor.Mobile.Windows.Controls.Widgets.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Components.Widgets.Views
{
    [AttachedViewModel(typeof(VideoWidgetViewModel))]
    public partial class VideoWidget : Windows.Controls.Widgets.Views.Widget
    {

        public VideoWidget()
        {
            InitializeComponent();
        }

        public override bool PreSlide(Lantedor.Mobile.Interfaces.Data.DrawerState neededState)
        {
            // The details container is shown before the view model decides, so it stays visible
            // even when PreSlide returns false.
            IsDetailsContainerVisible = true;
            if (ViewModel.PreSlide(neededState))
                return true;
            return false;
        }

        protected sealed override void OnViewModelChanged()
        {
            // The height resets to 232 on every change. It becomes 302 only for a
            // VideoWidgetViewModel with multiple cameras, and any other view model keeps 232.
            QuickTaskHeight = 232;
            if (ViewModel is VideoWidgetViewModel viewModel)
            {
                if (viewModel.HasMultipleCameras)
                    QuickTaskHeight = 302;
            }
            MinimumHeightRequest = QuickTaskHeight;
        }
    }
}
