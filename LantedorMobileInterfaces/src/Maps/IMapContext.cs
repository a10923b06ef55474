using System;

namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Represents the context for maps.
    /// </summary>
    public interface IMapContext
    {
        /// <summary>
        /// Gets the Id for the currently displayed map.
        /// </summary>
        Guid MapId { get; }

        /// <summary>
        /// Gets the map type, which is specified in the MobileClientCommon.h file within the libraries in OpenTableDll
        /// which can be found with the driver code.
        /// </summary>
        Guid MapType { get; }

        /// <summary>
        /// Gets the current viewable area.
        /// </summary>
        IBounds ViewArea { get; }

        /// <summary>
        /// Returns whether this maps context supports a specific map object type.
        /// </summary>
        bool SupportsMapObjectType(Guid mapObjectType);
    }
}
