namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Generic interface for REST object.
    /// </summary>
    public interface IRestObject : IFieldObject
    {
        /// <summary>
        /// Gets the database GUID fields of an entity getter.
        /// </summary>
        /// <param name="relationId">The field that defines the relation.</param>
        /// <param name="itemKey">The item key of the respose.</param>
        /// <param name="readOnly">A value indicating whether this object is read only.</param>
        /// <param name="query">A query filter to pass to the reponse.</param>
        /// <returns>An Entity Collection.</returns>
        Task<ObservableCollection<IEntity>> GetGuidRelationAsync(string relationId, string itemKey, bool readOnly, IQueryFilter query);
    }
}
