/*
 * Defines the base of an entity on the server as both a rest object and a field object: its
 * identity, name, type, creation time and flags, some settable and others read-only. Asynchronous
 * calls reload the entity; load its icon, diagnostics, linked maps, areas, members and parent
 * areas; manage cached files by id; send requests; and check privileges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>An entity of the server: its base fields and relations.</summary>
    public interface IEntity : IRestObject, IFieldObject
    {
        DateTime CreationTime { get; }
        Guid CustomIconId { get; }
        string Description { get; set; }
        string EntityType { get; set; }
        bool HiddenFromUI { get; set; }
        Guid Id { get; }
        bool IsFederated { get; }
        bool IsReadOnly { get; }
        bool Maintenance { get; set; }
        string Name { get; set; }
        Guid OriginalId { get; set; }
        string RunningState { get; set; }
        bool Shared { get; set; }
        bool CanExecuteRelations { get; }
        Task ReloadAsync(bool clearRelationOnly = false);
        Task<ICustomIcon> GetCustomIconAsync();
        Task<ObservableCollection<IEntity>> GetLinkedMapsAsync(IQueryFilter query = null);
        Task<IFileCacheItem> AddFilesCacheAsync(Guid id, IFileCacheItem value);
        Task<IRestResponse> DeleteFilesCacheAsync(Guid id);
        Task<IFileCacheItem> GetFilesCacheAsync(Guid id);
        Task<ObservableCollection<IDiagnostic>> GetDiagnosticsAsync();
        Task<ObservableCollection<IEntity>> GetSafeMembersAsync(IQueryFilter query = null);
        Task<ObservableCollection<IEntity>> GetAreasAsync(IQueryFilter query = null);
        Task<ObservableCollection<IEntityNode>> GetRecursiveParentAreaAsync();
        /// <summary>
        /// The two SendRequestAsync overloads take the request either as a field object or as a
        /// Json.NET JObject, and both return the answer as a string.
        /// </summary>
        Task<string> SendRequestAsync(IFieldObject value, CancellationToken? token = default(CancellationToken?));
        Task<string> SendRequestAsync(JObject value, CancellationToken? token = default(CancellationToken?));
        /// <summary>
        /// Takes a list of privilege ids and returns a single bool for the whole list.
        /// </summary>
        Task<bool> HasPrivilegesAsync(List<Guid> privileges);
    }
}
