namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Helpers;
    
    /// <summary>
    /// Represents an object that defines if a map/layer is displayed on an other map, and its display order.
    /// </summary>
    public interface IVisibleLayer: IFieldObject
    {
        /// <summary>
        /// Gets or sets the Guid of the visible map/layer.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the the visible map/layer is displayed on its parent.
        /// </summary>
        bool IsDisplayed { get; set; }
        
        /// <summary>
        /// Gets or sets the Z order of display.
        /// </summary>
        /// <remarks>
        /// Used to order the visible maps/Layers (elements with higher Z index will be shown after, and thus on top of, elements with lower Z index).
        /// </remarks>
        int ZIndex { get; set; }
    }
}
