#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Authentication, Directory
    /// </summary>
    public interface IPartitionEntity : IEntity, IRestObject
    {
        /// <summary>
        /// The only plain field on the partition; the rest of the membership is reached through the
        /// async lookups below.
        /// </summary>
        [Field("CanBeShared")]
        bool CanBeShared
        {
            get;
            set;
        }

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Administrators collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(128u)]
        Task<ObservableCollection<IEntity>> GetAdministratorsAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the ChildPartitions collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(4096u)]
        Task<ObservableCollection<IEntity>> GetChildPartitionsAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Members collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(4u)]
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);

        /// <summary>
        ///  For a given entity retrieve all privileges from the collection of Privileges.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>ObservableCollection of Privileges.</returns>
        [FieldValidFlags(128u)]
        Task<ObservableCollection<IPrivilege>> GetUserPrivilegesAsync(Guid id);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Users collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(128u)]
        Task<ObservableCollection<IEntity>> GetUsersAsync(IQueryFilter query = null);
    }
}
