/*
 * A privileged user group entity with external id strings, a bool setting and an async call that
 * lists its members, optionally narrowed by a query filter.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The UserGroupEntity entity as its callers see it.</summary>
    public interface IUserGroupEntity : IPrivilegedEntity
    {
        string ExternalUniqueId { get; set; }
        string ExternalUniqueIdProvider { get; set; }
        bool SkipPtzEvaluation { get; set; }
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
    }
}
