/*
 * Turns entities into tile view models using the ITileViewBuilder components registered in the
 * workspace. BuildTile offers the entity to each builder in turn: the first builder that supports
 * it and returns a non-null model wins, and a builder that throws is skipped. BuildTiles awaits
 * entities one after another and leaves out any entity that no builder could handle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    public sealed class TilesService : ITilesService
    {
        private readonly IWorkspace _workspace;

        public TilesService(IWorkspace workspace)
        {
            _workspace = workspace;
        }

        public async Task<IEnumerable<ITileViewModel>> BuildTiles(IList<Entity> entities, ITileBuildOptions buildOptions = null)
        {
            var tmpList = new List<ITileViewModel>();
            foreach (var entity in entities)
            {
                var tileViewModel = await BuildTile(entity, buildOptions);
                if (tileViewModel != null)
                {
                    tmpList.Add(tileViewModel);
                }
            }

            return tmpList;
        }

        public async Task<ITileViewModel> BuildTile(Entity entity, ITileBuildOptions buildOptions = null)
        {
            ReadOnlyCollection<ITileViewBuilder> builders = _workspace.Components.Get<ITileViewBuilder>();

            ITileViewModel tileViewModel = null;

            foreach (ITileViewBuilder builder in builders)
            {
                try
                {
                    // A supported builder that returns null lets the next builder try.
                    if (builder.IsSupported(entity))
                    {
                        tileViewModel = await builder.CreateViewModelAsync(entity, buildOptions);
                        if (tileViewModel != null)
                        {
                            break;
                        }
                    }
                }
                catch (Exception) { }
            }

            return tileViewModel;
        }
    }
}
