using Xamarin.Forms;

using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Effects;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;

namespace Lantedor.Mobile.Video.Controls.Views
{
    /// <summary>
    /// A view of the video player
    /// </summary>
    [AttachedViewModel(typeof(VideoPlayerViewModel))]
    public partial class VideoPlayer : ExtendedContentView
    {
        /// <summary>
        /// Define OnVideoSingleTapCommand property
        /// </summary>
        public static BindableProperty OnVideoSingleTapCommandProperty = BindableProperty.Create(nameof(OnVideoSingleTapCommand), typeof(ActionCommand<TouchArgs>), typeof(VideoPlayer));

        /// <summary>
        /// Gets or sets the action on a video single tap gesture.
        /// </summary>
        public ActionCommand<TouchArgs> OnVideoSingleTapCommand
        {
            // Null until set; the renderer's single-tap effect binds here through the view itself,
            // not the view model.
            get { return (ActionCommand<TouchArgs>)GetValue(OnVideoSingleTapCommandProperty); }
            set { SetValue(OnVideoSingleTapCommandProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoPlayer"/> class.
        /// </summary>
        public VideoPlayer()
        {
            // This creates the VideoRenderer element named in XAML, so that field is null until it
            // runs.
            this.InitializeComponent();
            // Where the XAML is loaded at run time, its view model is set before that field is, so
            // the view model gets the renderer here.
            if (this.BindingContext is VideoPlayerViewModel vm)
            {
                vm.VideoRenderer = this.VideoRenderer;
            }
        }

        /// <summary>
        /// Binding context change event handler.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only a VideoPlayerViewModel gets the renderer; a null or other binding context
            // leaves it unset. Each new view model gets the same VideoRenderer instance.
            if (this.BindingContext is VideoPlayerViewModel vm)
            {
                // Store the reference to the renderer
                vm.VideoRenderer = this.VideoRenderer;
            }
        }
    }
}
