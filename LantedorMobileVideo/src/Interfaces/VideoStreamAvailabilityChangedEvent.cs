/*
 * Kinds of video stream availability change: connectivity allowing or blocking video, changed
 * settings, and logon state transitions.
 */
namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Defines stream availability events.
    /// </summary>
    public enum VideoStreamAvailabilityChangedEvent {
        ConnectivityDoesNotAllowVideo,
        ConnectivityAllowsVideo,
        SettingsChanged,
        LoggedOn,
        LoggedOff,
        ReloggedOn,
        ReloggingOn
    }
}
