namespace Lantedor.Mobile.Interfaces.Maps
{
    /// <summary>
    /// Generic interface for a MapLayer.
    /// </summary>
    public interface IMapLayer
    {
        /// <summary>
        /// Gets a unique ID for the MapLayer object.
        /// </summary>
        System.Guid Id { get; }

        /// <summary>
        /// Gets the actual backing instance the map layer is referencing.
        /// </summary>
        object Instance { get; }

        /// <summary>
        /// Gets or sets the visibility of a MapLayer and the children it has.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets the priority of the MapLayer. If two MapLayers are co-existant, they will be chosen to appear in this order.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Gets the title of the MapLayer
        /// </summary>
        string Title { get; }
    }
}
