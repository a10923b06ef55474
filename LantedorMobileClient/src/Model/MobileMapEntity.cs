using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interface;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Client.Model
{
    /// <summary>
    /// A map as the mobile client reads it: its map objects carry their names.
    /// </summary>
    public class MobileMapEntity : MapEntity, IMobileMapEntity
    {
        /// <summary>
        /// A map object with its name.
        /// </summary>
        public class MobileMapObject : MapObject, IMobileMapObject
        {
            [Field("Name")]
            public string Name { get => this.GetField("Name"); set => this.SetField(value); }
        }

        /// <summary>
        /// Gets the map objects, all of them when the filter is empty or null.
        /// </summary>
        [FieldValidFlags(0b000100)]
        public async Task<ReadOnlyCollection<IMobileMapObject>> GetMapObjectsAsync(bool minize, List<Guid> mapObjectFilter = null)
        {
            var path = $"mapobjects?minimize={minize}";
            if (mapObjectFilter != null && mapObjectFilter.Any())
                path += "&filter=" + string.Join(",", mapObjectFilter);

            var mapObjects = await GetFieldObjectRelationAsync<MobileMapObject, IMobileMapObject>(path, "Guid", true, false).ConfigureAwait(false);
            return new ReadOnlyCollection<IMobileMapObject>(mapObjects?.ToList() ?? new List<IMobileMapObject>());
        }

        /// <summary>
        /// Gets the map objects of the entities placed on the map by their own position.
        /// </summary>
        public async Task<ReadOnlyCollection<IMobileMapObject>> GetDynamicMapObjectsAsync(List<string> entityTypes = null)
        {
            var path = "dynamicmapobjects";
            if (entityTypes != null && entityTypes.Any())
                path += "?entitytypes=" + string.Join(",", entityTypes);

            var mapObjects = await GetFieldObjectRelationAsync<MobileMapObject, IMobileMapObject>(path, "Guid", true, false).ConfigureAwait(false);
            return new ReadOnlyCollection<IMobileMapObject>(mapObjects?.ToList() ?? new List<IMobileMapObject>());
        }
    }
}
