/*
 * Code-behind for a Xamarin.Forms content view, tagged with its XAML path and with
 * AttachedViewModel naming VideoPlayerControlsViewModel.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Controls.Views
{
    [XamlFilePath("Controls/VideoPlayerControls.xaml")]
    [AttachedViewModel(typeof(VideoPlayerControlsViewModel))]
    public partial class VideoPlayerControls : ExtendedContentView
    {
        public VideoPlayerControls()
        {
            // Builds the elements declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
