#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: not supported by any role.
    /// </summary>
    public interface IPatrollerEntity : ILocatableEntity, IEntity, IRestObject
    {
        /// <summary>
        /// Read only: the software version can be read but not set.
        /// </summary>
        [Field("SoftwareVersion")]
        string SoftwareVersion
        {
            get;
        }

        /// <summary>
        ///  Moves Unit.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="token">Cancellation token (Optional).</param>
        /// <returns>Returns the result of the REST service call.</returns>
        Task<IRestResponse> MoveUnitAsync(Guid id, CancellationToken? token = default);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Units collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        Task<ObservableCollection<IEntity>> GetUnitsAsync(IQueryFilter query = null);
    }
}
