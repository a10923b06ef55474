/*
 * Carries the map entity and a directory string into GetOptionsAsync. The entity is fixed at
 * construction, while Directory can still be reassigned later.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Windows.Controls.Maps.Javascript.MapProviders
{
    public sealed class MapProviderParameters
    {
        public string Directory { get; set; }

        public IMapEntity MapEntity { get; }

        public MapProviderParameters(IMapEntity mapEntity, string directory)
        {
            MapEntity = mapEntity;

            Directory = directory;
        }
    }

}
