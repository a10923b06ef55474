/*
 * Code-behind for the video player's control bar. The constructor loads the XAML, and the helpers
 * build a button template for extra player options whose command, enabled state, visibility and
 * icon text bind to an IVideoPlayerExtraOptions item.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Video.Controls.Views
{
	/// <summary>
	/// Video player control buttons
	/// </summary>
	[AttachedViewModel(typeof(VideoPlayerControlsViewModel))]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class VideoPlayerControls : ExtendedContentView
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public VideoPlayerControls()
        {
            this.InitializeComponent();
        }

		/// <summary>
		/// Template of the button shown for an extra player option
		/// </summary>
		private DataTemplate CreateExtraOptionTemplate()
		{
			// Each rendered item gets a new Button, and the bindings resolve against that item's
			// binding context.
			return new DataTemplate(() =>
			{
				var button = new Button();
				button.SetBinding(Button.CommandProperty, nameof(IVideoPlayerExtraOptions.Command));
				button.HorizontalOptions = LayoutOptions.CenterAndExpand;
				button.SetBinding(VisualElement.IsEnabledProperty, nameof(IVideoPlayerExtraOptions.CanUse));
				button.SetBinding(VisualElement.IsVisibleProperty, nameof(IVideoPlayerExtraOptions.ShowAsControl));
				button.Style = FindControlStyle();
				button.SetBinding(Button.TextProperty, nameof(IVideoPlayerExtraOptions.Icon));
				return button;
			});
		}

		private Style FindControlStyle()
		{
			// A ControlStyle key in the view's own resources takes priority, even if its value is
			// not a Style, which gives null.
			if (Resources != null && Resources.TryGetValue("ControlStyle", out var value))
			{
				return value as Style;
			}

			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue("ControlStyle", out value))
			{
				return value as Style;
			}

			// Null leaves the button with its default style.
			return null;
		}
	}
}
