using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Operations;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The client of the server: logon, entities, reports and the event stream.
    /// </summary>
    public interface ISecurityCenterClient : ILogonService, ITokenService, IStreamEventSource, IQuerySource, IRestConnectionService, IRestObjectGetter, IDisposable
    {
        /// <summary>Asks whether to accept a server's certificate.</summary>
        event EventHandler<ValidateCertificateEventArgs> CertificateValidationRequested;

        /// <summary>The fields an entity is read with when none are named.</summary>
        FieldList DefaultFields { get; }

        IDiagnosticManager DiagnosticManager { get; }

        Task<T> GetEntityAsync<T>(Guid id, params string[] fields) where T : class, IEntity;

        Task<List<T>> GetEntitiesAsync<T>(IEntityQuery query, CancellationToken? token = null) where T : class, IEntity;

        Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, params string[] fields) where T : class, IEntity;

        Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, FieldList fields, CancellationToken? token) where T : class, IEntity;

        /// <summary>An entity of a known id, not read from the server.</summary>
        T CreateLocalEntity<T>(Guid id) where T : class, IEntity;

        /// <summary>The model of an entity read from the server, of the class its EntityType names.</summary>
        IEntity CreateEntityModel(JObject value);

        /// <summary>A text of the server in the user's language, or the default text.</summary>
        Task<string> GetResourceAsync(int resourceId, string defaultText);

        /// <summary>Sends the changes of an entity or another REST object.</summary>
        Task<IRestResponse> UpdateAsync(IRestObject restObject);

        IEntityCacheTask BuildEntityMonitor(int debounce = 1000, int maxDebouce = 10000, FieldList downloadMask = null);

        EntityPrefetcherTask BuildPrefetcher(int debouncePeriod, int debouncePeriodMax);

        EntityExistTask BuildEntityExistTask(int lifetimeTimeout);
    }
}
