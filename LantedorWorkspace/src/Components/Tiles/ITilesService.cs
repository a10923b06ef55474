using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Workspace.Components.Tiles
{
    /// <summary>
    /// Builds tiles through the tile builders of the workspace.
    /// </summary>
    public interface ITilesService
    {
        Task<IEnumerable<ITileViewModel>> BuildTiles(IList<Entity> entities, ITileBuildOptions buildOptions = null);

        Task<ITileViewModel> BuildTile(Entity entity, ITileBuildOptions buildOptions = null);
    }
}
