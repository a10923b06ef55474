using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;

namespace Lantedor.Workspace.Components.Maps
{
    /// <summary>
    /// Gives layers to draw on a map.
    /// </summary>
    public interface IMapLayerProvider
    {
        bool IsSupported(IMapContext mapContext);

        /// <summary>
        /// The layers for the map; null for none.
        /// </summary>
        Task<IEnumerable<IMapLayer>> CreateLayersAsync(IMapContext mapContext);
    }
}
