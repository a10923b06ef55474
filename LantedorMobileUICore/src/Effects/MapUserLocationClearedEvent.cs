using Lantedor.Mobile.Core.Events;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Represents an event that is sent when the user location was cleared on the map.
    /// </summary>
    /// <seealso cref="Lantedor.Mobile.Core.Events.BroadcastEvent" />
    public class MapUserLocationClearedEvent : BroadcastEvent
    { }
}
