using Xamarin.Forms;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.UI.Core.Converters;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
namespace Lantedor.Mobile.Video.Controls.Views
{
	public partial class VideoPlayerControls : ExtendedContentView
	{
		/// <summary>
		/// Builds the control in code, its view model wired to it: the timeline, play and pause, the playback buttons, go live,
		/// the time, the recording switch, the PTZ and extra options buttons, the PTZ control and
		/// the bar of extra options. The timeline and the PTZ control hand their own view models to
		/// this one's TimelineCtl and PtzControlViewModel.
		/// </summary>
		private void InitializeComponent()
		{
			// As a XAML view's root does, so a page that only binds the controls' view model
			// (the several-cameras page) gets one.
			ViewModelHelper.SetAutowireViewModel(this, true);
			var playButton = CreateVideoCommandButton("Play", VideoCommand.Play);
			playButton.SetBinding(IsVisibleProperty, CreateShowPlayControlBinding());

			var pauseButton = CreateVideoCommandButton("Pause", VideoCommand.Pause);
			pauseButton.SetBinding(IsVisibleProperty, new Binding(nameof(VideoPlayerControlsViewModel.ShowPlayControl), converter: new NotConverter()));

			var playbackButtons = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					CreateVideoCommandButton("Previous", VideoCommand.PreviousSegment),
					CreateVideoCommandButton("Back", VideoCommand.JumpBack),
					CreateVideoCommandButton("Next", VideoCommand.NextSegment)
				}
			};
			playbackButtons.SetBinding(IsVisibleProperty, CreateShowPlaybackControlsBinding());
			playbackButtons.SetBinding(IsEnabledProperty, CreateCanPlaybackBinding());

			var goLiveButton = CreateVideoCommandButton("Live", VideoCommand.GoLive);
			goLiveButton.SetBinding(IsVisibleProperty, CreateShowPlaybackControlsBinding());
			goLiveButton.SetBinding(IsEnabledProperty, CreateCanUseGoLiveBinding());

			var timeLabel = new Label { VerticalOptions = LayoutOptions.Center };
			timeLabel.SetBinding(Label.TextProperty, CreateTimeTextBinding());
			var timeTap = new TapGestureRecognizer();
			timeTap.SetBinding(TapGestureRecognizer.CommandProperty, CreateGoToSpecificTimeCommandBinding());
			timeLabel.GestureRecognizers.Add(timeTap);

			var relativeTimeLabel = new Label { VerticalOptions = LayoutOptions.Center };
			relativeTimeLabel.SetBinding(Label.TextProperty, CreateRelativeTimeBinding());

			// Shows the recording state; recording is started and stopped from the extra options.
			var recordingSwitch = new Switch { InputTransparent = true };
			recordingSwitch.SetBinding(Switch.IsToggledProperty, CreateIsRecordingBinding());

			var ptzButton = new Button { Text = "PTZ" };
			ptzButton.SetBinding(Button.CommandProperty, CreateShowPtzCommandBinding());
			ptzButton.SetBinding(IsVisibleProperty, nameof(VideoPlayerControlsViewModel.CanUsePtzControls));

			var extraButton = new Button { Text = "..." };
			extraButton.SetBinding(Button.CommandProperty, CreateToggleExtraBarVisibilityCommandBinding());

			var extraBar = new StackLayout { Orientation = StackOrientation.Horizontal };
			BindableLayout.SetItemTemplate(extraBar, CreateExtraOptionTemplate());
			extraBar.SetBinding(BindableLayout.ItemsSourceProperty, CreateExtraOptionsBinding());

			var timeline = CreateChildControl(new TimelineControl(), nameof(VideoPlayerControlsViewModel.TimelineCtl));
			timeline.SetBinding(IsVisibleProperty, CreateCanPlaybackBinding());

			var controlBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { playButton, pauseButton, playbackButtons, goLiveButton, timeLabel, relativeTimeLabel, recordingSwitch, ptzButton, extraButton }
			};
			controlBar.SetBinding(IsVisibleProperty, nameof(VideoPlayerControlsViewModel.AreControlsVisible));

			var ptzControl = CreateChildControl(new PtzControl(), nameof(VideoPlayerControlsViewModel.PtzControlViewModel));

			Content = new StackLayout
			{
				Children = { timeline, controlBar, ptzControl, extraBar }
			};
		}

		/// <summary>
		/// Gives the control its own view model and hands that view model to the property named of
		/// this control's view model, as the player page does with these controls.
		/// </summary>
		private View CreateChildControl(View control, string propertyName)
		{
			ViewModelHelper.SetAutowireViewModel(control, true);
			ViewModelHelper.SetViewModelBinding(control, new ViewModelBinding { PropertyName = propertyName, BindingContext = this });
			return control;
		}

		/// <summary>
		/// A button that sends the given command to VideoControlCommand.
		/// </summary>
		private static Button CreateVideoCommandButton(string text, VideoCommand command)
		{
			var button = new Button { Text = text, CommandParameter = command };
			button.SetBinding(Button.CommandProperty, CreateVideoControlCommandBinding());
			return button;
		}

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
		/// OneWay: the control shows the recording state and never sets it.
		/// </summary>
		private static Binding CreateIsRecordingBinding()
		{
			return new Binding(nameof(VideoPlayerControlsViewModel.IsRecording), BindingMode.OneWay);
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
