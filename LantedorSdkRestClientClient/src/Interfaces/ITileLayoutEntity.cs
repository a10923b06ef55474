using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
	/// TileLayout content interface
	/// </summary>
	public interface ITileLayoutContent : IFieldObject
    {
        /// <summary>
        /// Content of a tile layout: the tile pattern and the entity identifiers placed in it.
        /// </summary>
        ITilePattern Pattern { get; set; }

        IList<Guid> Entities { get; set; }
    }

    /// <summary>
    /// Generic interface for the TileLayout entity
    /// </summary>
    public interface ITileLayoutEntity : IEntity
    {
        
        /// <summary>
        /// Fetches the layout content in a separate call from the entity itself.
        /// </summary>
        Task<ITileLayoutContent> GetContentAsync();
    }
}
