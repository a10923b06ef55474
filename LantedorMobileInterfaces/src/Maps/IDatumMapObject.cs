using Lantedor.Plugins.Correlation.Models;

namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Represents a datum map object (can be contained and displayed on a map).
    /// </summary>
    public interface IDatumMapObject : IClusterableMapObject
    {
        /// <summary>
        /// Internal datum object.
        /// </summary>
        CorrelatedDatum Datum { get; }
    }
}
