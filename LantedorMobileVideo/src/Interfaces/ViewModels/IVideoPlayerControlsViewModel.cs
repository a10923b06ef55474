using System.Collections.Generic;
using System.ComponentModel;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Interfaces.ViewModels {
    /// <summary>
    /// The PTZ, timeline and time sources must be set before the controls can reflect or drive a
    /// camera.
    /// </summary>
    public interface IVideoPlayerControlsViewModel : IViewModel {
        /// <summary>
        /// Gets or sets a boolean indiciating if the controls are visible or not.
        /// </summary>
        bool AreControlsVisible { get; set; }

        /// <summary>
        /// Determines if the the user is able to use Ptz controls
        /// </summary>
        bool CanUsePtzControls { get; }

        /// <summary>
        /// Gets a boolean indicating if the user currenty is using the camera in <see cref="IPtzControlViewModel"/>.
        /// </summary>
        bool IsInPtzMode { get; }

        /// <summary>
        /// Sets if the controls should show record as a state.
        /// </summary>
        bool IsRecording { get; set; }

        /// <summary>
        /// Determines if the the play control should display.
        /// </summary>
        bool ShowPlayControl { get; }

        /// <summary>
        /// Determines if the the playback controls should display.
        /// </summary>
        bool ShowPlaybackControls { get; }

        /// <summary>
        /// Sets the PTZ able.
        /// </summary>
        void SetPtzControllable(IPTZControl ptzControl);

        /// <summary>
        /// Sets the PTZ support.
        /// </summary>
        void SetPtzSupport(IPTZSupport ptzSupport);

        /// <summary>
        /// Forwarded to the timeline shown within the controls.
        /// </summary>
        void SetTimelineEventsSource(ITimelineEventsSource timelineEventsSource);

        /// <summary>
        /// Drives the play, pause, live and seek controls.
        /// </summary>
        void SetVideoTimeControl(IVideoTimeControl videoTimeControl);

        /// <summary>
        /// Sets the additional commands that the popup menu should display.
        /// </summary>
        void SetExtraOptions(IList<IVideoPlayerExtraOptions> extraOptions);
    }

    /// <summary>
    /// Extra menu entries; when ShowAsControl is set the command runs directly instead of showing
    /// in the menu, and CanUse gates it.
    /// </summary>
    public interface IVideoPlayerExtraOptions : INotifyPropertyChanged {
        /// <summary>
        /// Gets the name of the command.
        /// This is visible in the view.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the icon used in the popup menu.
        /// </summary>
        string Icon { get; }

        /// <summary>
        /// Gets a boolean indicating if the control should be displayed as a control (the command will be executed).
        /// </summary>
        bool ShowAsControl { get; }

        /// <summary>
        /// Gets a boolean indicating if the user can use this command.
        /// </summary>
        bool CanUse { get; }

        /// <summary>
        /// Gets the command.
        /// </summary>
        System.Windows.Input.ICommand Command { get; }
    }
}
