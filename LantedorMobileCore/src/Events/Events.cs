using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Permissions;
using Prism.Events;

namespace Lantedor.Mobile.Core.Events
{
    /// <summary>
    /// The application went to sleep or resumed.
    /// </summary>
    public class AppLifeCycleEvent : PubSubEvent<AppLifeCycleStep>
    {
    }

    /// <summary>
    /// A permission was checked or requested, with its outcome.
    /// </summary>
    public class PermissionGrantedEvent : PubSubEvent<PermissionRequest>
    {
    }

    /// <summary>
    /// The sign-in browser came back to the app with this URL.
    /// </summary>
    public class UrlReceivedEvent : PubSubEvent<string>
    {
    }

    /// <summary>
    /// The user signed on.
    /// </summary>
    public class UserLoggedOnEvent : PubSubEvent
    {
    }

    /// <summary>
    /// The user signed off.
    /// </summary>
    public class UserLoggedOffEvent : PubSubEvent
    {
    }

    /// <summary>
    /// The map's geolocation mode changed.
    /// </summary>
    public class GeolocationModeChangedEvent : PubSubEvent<GeolocationMode>
    {
    }
}
