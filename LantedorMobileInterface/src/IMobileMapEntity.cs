using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Mobile map entity interface
    /// </summary>
    public interface IMobileMapEntity : IMapEntity, IFieldObject
    {
        #region IMapEntity

        /// <summary>
        /// Get all map objects from this map
        /// </summary>
        /// <param name="minize">true to minimize the size of the returned data.</param>
        /// <param name="mapObjectFilter">Filter on type of object. Possible values are stored in the enumeration 
        /// Sdk.Rest.Client.Client.Model.Mapping.MapObjectFilterEnum. Use an empty value to return all objects.</param>
        /// <returns></returns>
        [FieldValidFlags(Flags.IsUpdatedFields)]
        Task<ReadOnlyCollection<IMobileMapObject>> GetMapObjectsAsync(bool minize, List<System.Guid> mapObjectFilter);

        /// <summary>
        /// Gets the dynamic map objects for this map entity
        /// </summary>
        /// <param name="entityTypes">Optional list of types to limit the potential entities in a given. Empty to specify everything.</param>
        /// <returns></returns>
        Task<ReadOnlyCollection<IMobileMapObject>> GetDynamicMapObjectsAsync(List<string> entityTypes = null);
        #endregion
    }
}
