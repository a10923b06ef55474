/*
 * Two caching helpers over an ISecurityCenterClient. EntityExistTask reports which of a set of
 * entity ids exist, remembering each confirmed id with a UTC timestamp and dropping stale ones on
 * a periodic cleanup. A single SemaphoreSlim serializes lookups and cleanups over that shared
 * dictionary. EntityPrefetcherTask buffers single-entity and query requests in a concurrent queue
 * and returns their tasks at once. Each request triggers a debouncer whose action drains the
 * queue, merges duplicates, sends the rest in one client transaction and then completes or faults
 * every caller's task.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Operations
{
    /// <summary>
    /// Provides all entity exists functionnalities
    /// </summary>
    public class EntityExistTask : IDisposable
    {

        private ISecurityCenterClient _client = null;

        /// <summary>
        /// Maps each id confirmed to exist to the UTC time of that confirmation. A cached id is
        /// never re-stamped, so it is checked against the server again only after cleanup removes
        /// it.
        /// </summary>
        private Dictionary<Guid, DateTime> _cache = new Dictionary<Guid, DateTime>(FairGuidComparer.Default);

        /// <summary>
        /// An initial count of 1 makes this a mutex. Unlike a lock statement, it can be held across
        /// the awaited server call.
        /// </summary>
        private SemaphoreSlim _lock = new SemaphoreSlim(1);
        /// <summary>
        /// Milliseconds an entry may age before cleanup drops it; the same value is the cleanup
        /// period. The constructor overwrites this default.
        /// </summary>
        private int _lifetimeTimeout = 60000;


        /// <summary>
        /// Constructor. Builds the DoesEntityExistTask
        /// </summary>
        public EntityExistTask(ISecurityCenterClient client, int lifetimeTimeout)
        {
            this._client = client;
            this._lifetimeTimeout = lifetimeTimeout;
            // Cleanup is handed to PeriodicTask.Run with the lifetime as its period. It only
            // removes entries already older than the lifetime, so an id can stay cached beyond
            // that age until the next pass.
            PeriodicTask.Run(async () =>
            {
                await CleanupCacheAsync().ConfigureAwait(false);
            
            }, TimeSpan.FromMilliseconds(_lifetimeTimeout)).ConfigureAwait(false);
        }

        /// <summary>
        /// Release all resources
        /// </summary>
        public void Dispose()
        {
            if (this._client != null)
            {
                this._client = null;
            }
        }

        /// <summary>
        /// Perform a query
        /// </summary>
        /// <returns></returns>
        public virtual async Task<List<Guid>> DoEntitiesExists(IEnumerable<Guid> ids)
        {
            List<Guid> nonCachedEntityIds = new List<Guid>();
            List<Guid> entities = new List<Guid>();

            try
            {
                await _lock.WaitAsync().ConfigureAwait(false);

                // Ids already in the cache count as existing without a server call; only the rest
                // are sent to the server.
                foreach (var id in ids)
                {
                    if (_cache.ContainsKey(id))
                    {
                        entities.Add(id);
                    }
                    else
                    {
                        nonCachedEntityIds.Add(id);
                    }
                }   

                // Only the Id field is requested. Ids the server does not return are treated as
                // not existing and are left out, so ids {A, B, C} with A cached and only C
                // returned give [A, C].
                var queryResult = await _client.GetEntitiesAsync<Entity>(nonCachedEntityIds, "Id");
                queryResult.ForEach(x => 
                {
                    // The timestamp is taken here, so an entry's lifetime counts from this
                    // confirmation.
                    _cache.Add(x.Id, DateTime.UtcNow);
                    entities.Add(x.Id);
                });
               
                // Cached ids come first in input order, followed by the found ids in the order the
                // server returned them.
                return entities;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Removes entries whose age exceeds the lifetime. With a 60000 ms lifetime, an entry
        /// confirmed exactly 60000 ms ago stays because the test is strict, while one confirmed
        /// 60001 ms ago is removed.
        /// </summary>
        private async Task CleanupCacheAsync()
        {
            try
            {
                List<Guid> toDelete = new List<Guid>();
                // Now is read before waiting for the lock, so time spent waiting does not count
                // toward an entry's age.
                DateTime now = DateTime.UtcNow;
                await _lock.WaitAsync().ConfigureAwait(false);

                // Keys are collected first and removed after the loop, because removing from a
                // Dictionary while enumerating it throws.
                foreach (var kp in _cache)
                {
                    var ts = now - kp.Value ;
                    if (ts.TotalMilliseconds > _lifetimeTimeout)
                    {
                        toDelete.Add(kp.Key);
                    }
                }   

                foreach (var id in toDelete)
                {
                    _cache.Remove(id);
                }
            }
            finally
            {
                _lock.Release();
            }


        }
    }

    /// <summary>
    /// Coalesces bursts of reads. Callers get tasks immediately, and those tasks are answered when
    /// the debounced batch runs.
    /// </summary>
    public class EntityPrefetcherTask : IDisposable
    {
        private ISecurityCenterClient _client;
        /// <summary>
        /// Built with PerformQueriesAsync as its action; each Trigger call asks it to schedule a
        /// batch.
        /// </summary>
        private Debouncer _debouncerQueries;

        // Buffers
        private ConcurrentQueue<PrefetchRequest> _buffedQueries = new ConcurrentQueue<PrefetchRequest>();

        /// <summary>
        /// Constructor. Builds the EntityPrefetcherTask
        /// </summary>
        public EntityPrefetcherTask(ISecurityCenterClient client, int debouncePeriod, int debouncePeriodMax)
        {
            _client = client;
            _debouncerQueries = new Debouncer(false, async () =>
            {
                await PerformQueriesAsync().ConfigureAwait(false);

            }, debouncePeriod, debouncePeriodMax);
        }

        /// <summary>
        /// Release all resources
        /// </summary>
        public void Dispose()
        {
            // Checking the client makes a second Dispose do nothing.
            if (this._client != null)
            {
                _debouncerQueries.Dispose();
                _debouncerQueries = null;
                this._client = null;
            }
        }

        /// <summary>
        /// The request is queued before Trigger so that the batch Trigger starts can see it. The
        /// returned task completes only when that batch finishes.
        /// </summary>
        public Task<T> GetEntityAsync<T>(Guid id, params string[] fields) where T : class, IEntity
        {
            var request = new PrefetchEntityRequest<T>(id, new Helpers.FieldList(fields));
            _buffedQueries.Enqueue(request);
            _debouncerQueries.Trigger();

            return request.Task;
        }

        /// <summary>
        /// Same flow as GetEntityAsync, but the request carries a query instead of an id, and the
        /// task yields a list.
        /// </summary>
        public Task<List<T>> GetEntitiesAsync<T>(Lantedor.Sdk.Rest.Client.Queries.EntityQuery query, params string[] fields) where T : class, IEntity
        {
            var request = new PrefetchEntityListRequest<T>(query, new Helpers.FieldList(fields));
            _buffedQueries.Enqueue(request);
            _debouncerQueries.Trigger();

            return request.Task;
        }

        private async Task PerformQueriesAsync()
        {
            // Declared outside the try so the catch can fault every request already taken from the
            // queue.
            List<PrefetchRequest> queries = new List<PrefetchRequest>();
            try
            {
                var lookupById = new Dictionary<Guid, PrefetchRequest>();
                var lookupByQuery = new Dictionary<string, PrefetchRequest>();

                while (_buffedQueries.TryDequeue(out var request))
                {
                    // Requests that carry an id are merged by id; query requests are merged by
                    // their query string.
                    if (request.EntityId != Guid.Empty)
                    {
                        if (lookupById.ContainsKey(request.EntityId))
                        {
                            var existing = lookupById[request.EntityId];
                            // The first request for an id is the one sent; later ones add their
                            // fields to it and ride along as children. Id X asked once with [Name]
                            // and once with [Description] is fetched once with both fields, and
                            // both tasks complete from that one entity.
                            existing.FieldList.AddField(request.FieldList.ToArray());
                            existing.Childs.Add(request);
                        }
                        else
                        {
                            lookupById.Add(request.EntityId, request);
                            queries.Add(request);
                        }
                    }
                    else
                    {
                        // The key is built with the request's field list, so the same query asked
                        // with different fields becomes two separate requests.
                        string queryString = request.Query.BuildQueryString(request.FieldList);

                        if (lookupByQuery.ContainsKey(queryString))
                        {
                            var existing = lookupByQuery[queryString];
                            // Fields are not merged here, because the key already reflects them.
                            existing.Childs.Add(request);
                        }
                        else
                        {
                            lookupByQuery.Add(queryString, request);
                            queries.Add(request);
                        }
                    }
                }

                // All merged requests are queued in one transaction that ExecuteAsync sends. Each
                // callback hands its result to the request's Complete, which also completes that
                // request's children.
                using (var transaction = _client.CreateTransaction())
                {
                    foreach (var query in queries)
                    {
                        if (query.EntityId != Guid.Empty)
                        {
                            // The fetch is typed as the base Entity; conversion to each caller's
                            // type happens in Complete.
                            await transaction.QueueAsync<Model.Entity>(_client.GetEntityAsync<Model.Entity>(query.EntityId, query.FieldList.ToArray()), (entity) =>
                            {
                                query.Complete(entity);
                                return Task.CompletedTask;
                            });
                        }
                        else
                        {
                            // A query asked with fields reads those fields; without any, its own.
                            if (query.FieldList.Fields.Count > 0) query.Query.SetFields(query.FieldList);
                            await transaction.QueueAsync<List<Model.Entity>>(_client.GetEntitiesAsync<Model.Entity>(query.Query), (entities) =>
                            {
                                query.Complete(entities);
                                return Task.CompletedTask;
                            });
                        }
                    }

                    await transaction.ExecuteAsync();
                }
            }
            catch (Exception ex)
            {
                // A failure is traced and the pending request tasks are faulted with it.
                _client.DiagnosticManager.SendTraceAsync("Error", "EntityPrefetcherTask", "PerformQueriesAsync", ex).FireAndForget();
                // Only the requests that were sent are faulted here; merged children are faulted
                // through their parent's Fail.
                foreach (var query in queries)
                {
                    query.Fail(ex);
                }
            }
        }
        
        /// <summary>
        /// EntityId is Guid.Empty for query requests, and Query is null for id requests.
        /// PerformQueriesAsync relies on this to tell the two kinds apart.
        /// </summary>
        private abstract class PrefetchRequest
        {
            public Guid EntityId { get; }
            public Lantedor.Sdk.Rest.Client.Queries.EntityQuery Query { get; }
            public Helpers.FieldList FieldList { get; }
            public List<PrefetchRequest> Childs { get; } = new List<PrefetchRequest>();

            public PrefetchRequest(Guid entityId, Lantedor.Sdk.Rest.Client.Queries.EntityQuery query, Helpers.FieldList fields)
            {
                this.EntityId = entityId;
                this.Query = query;
                this.FieldList = fields;
            }

            /// <summary>
            /// Passes the same raw result to every merged child, so each child converts it to its
            /// own requested type.
            /// </summary>
            public virtual void Complete(object result)
            {
                foreach (var child in Childs)
                {
                    child.Complete(result);
                }
            }

            /// <summary>
            /// The merged requests that share this result are faulted along with it.
            /// </summary>
            public virtual void Fail(Exception ex)
            {
                foreach (var child in Childs)
                {
                    child.Fail(ex);
                }
            }

        }

        private sealed class PrefetchEntityRequest<T> : PrefetchRequest
            where T : class, IEntity
        {
            private TaskCompletionSource<T> _task;

            public Task<T> Task
            {
                get { return _task.Task; }
            }

            public PrefetchEntityRequest(Guid entityId, Helpers.FieldList fields) : base(entityId, null, fields)
            {
                _task = new TaskCompletionSource<T>();
            }

            public override void Complete(object entity)
            {
                T result;
                // A result already of type T is used as is. Otherwise a fresh T is created and
                // loaded from the base entity, because children merged by id can ask for different
                // types.
                if (entity is T res)
                {
                    result = res;
                }
                else
                {
                    result = SecurityCenterClient.CreateEntityFromType<T>();
                    (result as Model.Entity).LoadFrom(entity as Model.Entity);
                }
                _task.SetResult(result);

                base.Complete(entity);
            }

            public override void Fail(Exception ex)
            {
                // TrySetException leaves a task that has already completed unchanged.
                _task.TrySetException(ex);
                base.Fail(ex);
            }
        }

        private sealed class PrefetchEntityListRequest<T> : PrefetchRequest
            where T : class, IEntity
        {
            private TaskCompletionSource<List<T>> _task;

            public Task<List<T>> Task
            {
                get { return _task.Task; }
            }

            public PrefetchEntityListRequest(Lantedor.Sdk.Rest.Client.Queries.EntityQuery query, Helpers.FieldList fields) : base(Guid.Empty, query, fields)
            {
                _task = new TaskCompletionSource<List<T>>();
            }

            public override void Complete(object result)
            {
                var entities = result as List<Model.Entity>;

                List< T > results = new List<T>();
                foreach(var entity in entities)
                {
                    if (entity is T t)
                    {
                        results.Add(entity as T);
                    }
                    else
                    {
                        T trueEntity = SecurityCenterClient.CreateEntityFromType<T>();
                        // A fresh T is created for each entity to compare entity types. Entities
                        // of another type are left out, so the list can be shorter than the
                        // server's result.
                        if (trueEntity.EntityType == entity.EntityType)
                        {
                            (trueEntity as Model.Entity).LoadFrom(entity);
                            results.Add(trueEntity);

                        }
                    }
                }

                _task.SetResult(results);

                base.Complete(result);
            }

            public override void Fail(Exception ex)
            {
                _task.TrySetException(ex);
                base.Fail(ex);
            }
        }
    }
}
