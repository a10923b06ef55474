using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Represents an incident map object (can be contained and displayed on a map).
    /// </summary>
    public interface IIncidentMapObject : IClusterableMapObject
    {
        /// <summary>
        /// The incident shown by this map object.
        /// </summary>
        IIncident Incident { get; }
    }
}
