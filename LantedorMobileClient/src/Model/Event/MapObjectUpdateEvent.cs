/*
 * Gives typed access to four fields of an event: latitude, longitude, heading and running state.
 * Each property reads and writes the base class's field store under its own property name.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.Client.Model.Event
{
    /// <summary>
    /// A moving entity (a mobile user, a patrol vehicle) reports its position.
    /// </summary>
    public class MapObjectUpdateEvent : EventBase
    {
        [Field("Latitude")]
        public double Latitude
        {
            get => GetField<double>(nameof(Latitude));
            set => SetField(value, nameof(Latitude));
        }

        [Field("Longitude")]
        public double Longitude
        {
            get => GetField<double>(nameof(Longitude));
            set => SetField(value, nameof(Longitude));
        }

        [Field("Heading")]
        public double Heading
        {
            get => GetField<double>(nameof(Heading));
            set => SetField(value, nameof(Heading));
        }

        [Field("RunningState")]
        public string RunningState
        {
            // This getter uses the untyped GetField and returns the stored text; the three numeric
            // properties read theirs with GetField<double>.
            get => GetField(nameof(RunningState));
            set => SetField(value, nameof(RunningState));
        }
    }
}
