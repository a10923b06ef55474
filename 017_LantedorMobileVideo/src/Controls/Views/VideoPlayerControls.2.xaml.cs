using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Controls.ViewModels.Automation;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Mobile.Video.Controls.Types;
namespace Lantedor.Mobile.Video.Controls.Views
{
	public partial class VideoPlayerControls : ExtendedContentView
	{
		/// <summary>
		/// Each factory returns a new Binding per call. nameof keeps the path in step with property
		/// renames, but the path is still looked up by name on the runtime BindingContext.
		/// </summary>
		private static Binding CreateGoToSpecificTimeCommandBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.GoToSpecificTimeCommand));
		}

		/// <summary>
		/// TwoWay so an orientation change made on the control is written back to the view model,
		/// not only read from it.
		/// </summary>
		private static Binding CreateIsLandscapeBinding()
		{
			return new Binding(nameof(ViewModelBase.IsLandscape), BindingMode.TwoWay);
		}

		/// <summary>
		/// TwoWay: the control can set the recording state as well as show it.
		/// </summary>
		private static Binding CreateIsRecordingBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.IsRecording), BindingMode.TwoWay);
		}

		/// <summary>
		/// No mode is given, so the target property's default binding mode applies.
		/// </summary>
		private static Binding CreateTimeTextBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.TimeText));
		}

		private static Binding CreateRelativeTimeBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.RelativeTime));
		}

		private static Binding CreateVideoControlCommandBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.VideoControlCommand));
		}

		private static Binding CreateCanPlaybackBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.CanPlayback));
		}

		private static Binding CreateShowPtzCommandBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.ShowPtzCommand));
		}

		/// <summary>
		/// TwoWay, so option changes made on the control reach the view model.
		/// </summary>
		private static Binding CreateExtraOptionsBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.ExtraOptions), BindingMode.TwoWay);
		}

		private static Binding CreateToggleExtraBarVisibilityCommandBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.ToggleExtraBarVisibilityCommand));
		}

		private static Binding CreateCanUseGoLiveBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.CanUseGoLive));
		}

		private static Binding CreateShowPlayControlBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.ShowPlayControl));
		}

		private static Binding CreateShowPlaybackControlsBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.ShowPlaybackControls));
		}
	}
}
