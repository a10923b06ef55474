using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Represents a clusterable map object.
    /// </summary>
    public interface IClusterableMapObject : IProvidedMapObject
    {
        /// <summary>
        /// Represents whether or not this map object should be clusterable or not.
        /// </summary>
        bool IsClusterable { get; }
    }
}
