/*
 * Declares the area entity's settable fields and three asynchronous member lookups; the two that
 * answer an ObservableCollection take an optional filter, while GetRecursiveMembers takes a list
 * of type names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The AreaEntity entity as its callers see it.</summary>
    public interface IAreaEntity : IEntity
    {
        int AccessPermissionLevel { get; set; }
        bool IsFederatedDirectory { get; }
        Guid Link { get; set; }
        Guid ThreatLevel { get; set; }
        Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null);
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);
        /// <summary>
        /// Lacks the Async suffix but still returns a Task that must be awaited, and answers a
        /// plain List.
        /// </summary>
        Task<List<IEntity>> GetRecursiveMembers(List<string> types);
    }
}
