/*
 * Keeps an in-memory, id-keyed cache of entities read through the REST client, and runs caller
 * callbacks when a cached entity changes, is removed or raises an event. Reads check the cache
 * first, download only the missing ids with a default or per-type field mask, then add the
 * downloads to the cache and, optionally, to a SignalR event filter. Invalidation events and
 * log-on re-evaluation add flag bits to a pending map. A debouncer later drains that map in
 * PerformCacheUpdateAsync, which downloads fresh copies, swaps them into the cache and calls the
 * matching modification handlers. Handler lists and the cache are guarded by one async semaphore,
 * and every user callback runs after it is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Queries;

namespace Lantedor.Sdk.Rest.Client.Client.Operations
{
    public class EntityCacheTask : IEntityCacheTask
    {
        private ISecurityCenterClient _client = null;
        /// <summary>
        /// Coalesces bursts of invalidations so that PerformCacheUpdateAsync runs once per burst
        /// instead of once per event; it is set to null in Dispose.
        /// </summary>
        private Debouncer _debouncerInvalidate;
        public bool IsDisposed {get; private set; } = false;
        
        /// <summary>
        /// Entity id to cached entry; read and written only while _lock is held, except in
        /// ClearRelations.
        /// </summary>
        private readonly Dictionary<Guid, CachedEntity> _cache = new Dictionary<Guid, CachedEntity>();
        /// <summary>
        /// Entity id to the OR of the invalidation flag bits still waiting for a refresh. It is
        /// guarded by lock on the dictionary itself rather than _lock, so the debouncer callback
        /// can snapshot and clear it without waiting on the semaphore.
        /// </summary>
        private readonly Dictionary<Guid, uint> _invalidatedEntities = new Dictionary<Guid, uint>(FairGuidComparer.Default);
        /// <summary>
        /// Fields downloaded when no per-type mask applies; it defaults to "*" and is the base
        /// copied into every per-type mask.
        /// </summary>
        private readonly FieldList _defaultDownloadMask;
        /// <summary>
        /// Filter ids returned by AddToSignalRFilterAsync, kept so that ResetAsync can remove them
        /// from the server in one call.
        /// </summary>
        private readonly HashSet<Guid> _registeredFilter = new HashSet<Guid>(FairGuidComparer.Default);
        /// <summary>
        /// Per-entity periodic reload timers created by SetEntitiesCacheLifetimeAsync; each timer
        /// must be disposed when its entry is replaced or removed.
        /// </summary>
        private readonly Dictionary<Guid, RefreshEntity> _clearRelationDictionary = new Dictionary<Guid, RefreshEntity>();
        /// <summary>
        /// Entity type name to the download mask for that type. When it is non-empty and no
        /// explicit fields are requested, downloads go through GetEntitiesFromTypeMaskAsync.
        /// </summary>
        private Dictionary<string, FieldList> EntityTypesMask { get; } = new Dictionary<string, FieldList>();
        /// <summary>
        /// Async mutex with one slot; it is not reentrant, so methods that call each other release
        /// it before the call, as GetEntitiesAsync does before AddEntitiesAsync.
        /// </summary>
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1);

        /// <summary>
        /// One registered change watcher. Id is the handle returned to callers and the key that
        /// stops one handler being notified twice in a single update; Comparer returns true when
        /// the old and new entity are considered equal.
        /// </summary>
        private class ModificationHandler
        {
            public Guid Id { get; private set; } = Guid.NewGuid();
            public uint ValidFlags { get; private set; }
            public Func<IEntity, IEntity, Task<bool>> Comparer { get; private set; }
            public Func<IEntity, IEntity, Task> Action { get; private set; }
            public ModificationHandler(uint validFlags, Func<IEntity, IEntity, Task<bool>> comparer, Func<IEntity, IEntity, Task> action)
            {
                Comparer = comparer;
                Action = action;
                ValidFlags = validFlags;
            }
        }

        /// <summary>
        /// Cache entry pairing the current entity object with the callbacks registered on it.
        /// Entity is replaced on each refresh while the handler lists stay.
        /// </summary>
        private class CachedEntity : IDisposable
        {
            public IEntity Entity { get; set; }
            public List<ModificationHandler> ModificationHandlers { get; private set; } = new List<ModificationHandler>();
            public List<Func<Guid, Task>> DeleteHandlers { get; private set; } = new List<Func<Guid, Task>>();
            /// <summary>
            /// Keyed by event type, so each entity has at most one handler per event type.
            /// </summary>
            public Dictionary<string, Func<EventBase, Task>> EventHandlers { get; private set; } = new Dictionary<string, Func<EventBase, Task>>();
            public CachedEntity(IEntity entity)
            {
                Entity = entity;
            }

            /// <summary>
            /// Only empties the handler collections; the entity object itself is left untouched.
            /// </summary>
            public void Dispose()
            {
                ModificationHandlers?.Clear();
                DeleteHandlers?.Clear();
                EventHandlers?.Clear();
            }
        }

        /// <summary>
        /// State for one reload timer; ClearRelationOnly is passed to ReloadAsync when the timer
        /// fires.
        /// </summary>
        private class RefreshEntity
        {
            public Guid Id { get; set; }
            public bool ClearRelationOnly { get; set; }
            public Timer Timer { get; set; }
            
            public RefreshEntity(Guid id, bool clearRelationOnly, Timer timer)
            {
                Id = id;
                ClearRelationOnly = clearRelationOnly;
                Timer = timer;
            }
        }

        /// <summary>
        /// Hooks the client's invalidation, removal, event and log-on notifications for the
        /// lifetime of the object; Dispose detaches them.
        /// </summary>
        public EntityCacheTask(ISecurityCenterClient client, int debouncePeriod, int debouncePeriodMax, FieldList downloadMask = null)
        {
            _client = client;
            _defaultDownloadMask = downloadMask ?? new FieldList("*");
            // Each debounced trigger drains _invalidatedEntities and refreshes the affected
            // entities.
            _debouncerInvalidate = new Debouncer(false, async () =>
            {
                await PerformCacheUpdateAsync().ConfigureAwait(false);
            }, debouncePeriod, debouncePeriodMax);

            _client.EntityInvalidated += OnEntityInvalidated;
            _client.EntityRemoved += OnEntityRemoved;
            _client.EventReceived += OnEventReceived;
            _client.LogonStateChanged += OnLogonStateChanged;
        }

        /// <summary>
        /// Safe to call twice, since the second call finds _client null and does nothing.
        /// </summary>
        public void Dispose()
        {
            IsDisposed = true;
            if (_client != null)
            {
                // ResetAsync runs synchronously up to its first await, so it reads _client and
                // starts the filter removal before _client is nulled a few lines below; the rest
                // of the reset finishes in the background.
                ResetAsync().FireAndForget();
                _debouncerInvalidate.Dispose();
                _debouncerInvalidate = null;
                _client.EntityInvalidated -= OnEntityInvalidated;
                _client.EntityRemoved -= OnEntityRemoved;
                _client.EventReceived -= OnEventReceived;
                _client.LogonStateChanged -= OnLogonStateChanged;
                _client = null;
            }
        }

        /// <summary>
        /// An existing mask is extended in place. A new mask starts as a copy of the default mask
        /// plus the given fields; for example, a default of "*" plus {"X"} gives "*","X" for that
        /// type. No lock is taken here.
        /// </summary>
        public void AddEntityTypeMask(string type, IFieldList fields)
        {
            if(EntityTypesMask.TryGetValue(type, out FieldList existingMask)) existingMask.AddField(fields.ToArray());
            else
            {
                FieldList maskToApply = new FieldList(_defaultDownloadMask);
                maskToApply.AddField(fields.ToArray());
                EntityTypesMask[type] = maskToApply;
            }

        }

        public async Task ResetAsync()
        {
            // Filter removal is only attempted while logged on; the local filter ids are cleared
            // either way.
            if (_client.IsLoggedOn)
            {
                await _client.RemoveFromSignalRFilterAsync(_registeredFilter).ConfigureAwait(false);
            }

            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                // The cache is emptied without disposing entries, and every reload timer is
                // disposed before its dictionary is cleared so no timer fires against a cleared
                // cache.
                _registeredFilter.Clear();
                _cache.Clear();
                foreach (var item in _clearRelationDictionary.Values)
                {
                    item.Timer.Dispose();
                }
                _clearRelationDictionary.Clear();
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Drops one entry and its reload timer. Nothing is sent to the server and no delete
        /// handlers are called.
        /// </summary>
        public async Task RemoveCachedEntityAsync(Guid id)
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity entityCached))
                {
                    _cache.Remove(id);
                    entityCached.Dispose();
                }

                if (_clearRelationDictionary.TryGetValue(id, out RefreshEntity refreshEntity))
                {
                    refreshEntity.Timer.Dispose();
                    _clearRelationDictionary.Remove(id);
                }
            }
            finally
            {
                _lock.Release();
            }

        }

        public async Task<bool> ContainsEntityAsync(Guid id)
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Snapshot answer; another call may add or remove the id as soon as the lock is
                // released.
                return (_cache.ContainsKey(id));
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// With prefetchChildren, the entity's members are read too, so they are at hand.
        /// </summary>
        public virtual async Task<T> GetEntityAsync<T>(Guid id, bool addToFilter = true, bool prefetchChildren = false)
            where T : class, IEntity
        {
            // Goes through the list path with no explicit fields, so the download uses the
            // per-type masks when any exist.
            var entities = await GetEntitiesAsync<T>(new List<Guid> { id }, addToFilter).ConfigureAwait(false);
            var entity = entities.FirstOrDefault();
            if (prefetchChildren && entity != null)
            {
                await entity.GetSafeMembersAsync().ConfigureAwait(false);
            }
            return entity;
        }

        /// <summary>
        /// Takes _lock itself, so callers must not hold it.
        /// </summary>
        public virtual async Task AddEntitiesAsync<T>(IEnumerable<T> entitiesToAdd, bool addToFilter = true)
            where T : class, IEntity
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (entitiesToAdd != null)
                {
                    foreach (var nonCachedEntity in entitiesToAdd)
                    { 
                        // Ids already cached keep their existing object; the new object is
                        // discarded.
                        if(!_cache.ContainsKey(nonCachedEntity.Id))
                        { 
                            _cache.Add(nonCachedEntity.Id, new CachedEntity(nonCachedEntity));
                        }
                    }

                    // A single filter holding every given id is registered, including ids that
                    // were already cached, and its id is recorded for ResetAsync. The server call
                    // happens while _lock is held.
                    if (addToFilter && entitiesToAdd.Count() > 0)
                    {
                        EventFilter filter = new EventFilter();
                        foreach (var nonCachedEntity in entitiesToAdd)
                        {
                            filter.Entities.Add(nonCachedEntity.Id);
                        }
                        Guid filterId = await _client.AddToSignalRFilterAsync(filter).ConfigureAwait(false);
                        _registeredFilter.Add(filterId);
                    }
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Cached hits are returned first and downloads after them, so the result is not in the
        /// order of ids; ids the server does not return are simply absent.
        /// </summary>
        public virtual async Task<List<T>> GetEntitiesAsync<T>(IEnumerable<Guid> ids, bool addToFilter = true, params string[] fields)
            where T : class, IEntity
        {
            List<T> entities = new List<T>();
            List<Guid> nonCachedEntityIds = new List<Guid>();
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                foreach (var id in ids)
                {
                    if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                    {
                        // A cached object of another entity class is not returned as is. A fresh T
                        // is created and loaded from the cached object, and the cache keeps the
                        // original.
                        T castedEntity = cacheEntity.Entity as T;
                        if (castedEntity != null) entities.Add(castedEntity);
                        else
                        {
                            T initializedEntity = SecurityCenterClient.CreateEntityFromType<T>();
                            (initializedEntity as Model.Entity).LoadFrom(cacheEntity.Entity as Model.Entity);
                            entities.Add(initializedEntity);
                        }
                    }
                    else nonCachedEntityIds.Add(id);
                }

            }
            finally
            {
                _lock.Release();
            }

            // The lock is released before downloading, so another caller may cache the same id
            // meanwhile. AddEntitiesAsync then keeps the earlier object, while this call still
            // returns the one it downloaded.
            if (nonCachedEntityIds.Count > 0)
            {
                List<T> nonCachedEntities;

                // Explicit fields always use the default mask plus those fields; for example, "*"
                // plus {"Name"} queries "*","Name". Without fields, the per-type masks are used
                // whenever at least one is registered.
                if (fields.Length != 0 || EntityTypesMask.Count == 0)
                {
                    FieldList fieldsToDownload = new FieldList(_defaultDownloadMask);
                    fieldsToDownload.AddField(fields);

                    EntityQuery query = new EntityQuery();
                    foreach (var id in nonCachedEntityIds)
                    {
                        query.Guids.Add(id);
                    }

                    fieldsToDownload.Fields.ForEach(x => query.Fields.Add(x));
                    nonCachedEntities = await _client.GetEntitiesAsync<T>(query).ConfigureAwait(false);
                }
                else
                {
                    nonCachedEntities = await GetEntitiesFromTypeMaskAsync<T>(nonCachedEntityIds).ConfigureAwait(false);
                }


                // Registers the downloads in the cache and filter. This must come after _lock is
                // released above, since AddEntitiesAsync acquires it again.
                await AddEntitiesAsync<T>(nonCachedEntities, addToFilter).ConfigureAwait(false);

                if (nonCachedEntities != null)
                {
                    foreach (var nonCachedEntity in nonCachedEntities)
                    {
                        entities.Add(nonCachedEntity);
                    }
                }
            }

            return entities;
        }

        public async Task<List<IEntity>> GetAllCachedEntitiesAsync()
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Returns a new list, but the entity objects are the live cached instances.
                return _cache.Values.Select(x => x.Entity).ToList();
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Convenience wrapper for one id.
        /// </summary>
        public Task SetEntityCacheLifetimeAsync(Guid id, TimeSpan ts, bool addToFilter, bool clearRelationOnly)
        {
            return SetEntitiesCacheLifetimeAsync(new List<Guid> { id }, ts, addToFilter, clearRelationOnly);
        }

        /// <summary>
        /// Only ids not yet cached are fetched, and timers are set only for the entities that fetch
        /// returns, so ids already cached get no timer from this call.
        /// </summary>
        public async Task SetEntitiesCacheLifetimeAsync(IEnumerable<Guid> ids, TimeSpan ts, bool addToFilter, bool clearRelationOnly)
        {
            IEnumerable<Guid> nonCachedEntities;
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                nonCachedEntities = ids.Except(_cache.Keys);
            }
            finally
            {
                _lock.Release();
            }
            var entities = await GetEntitiesAsync<Entity>(nonCachedEntities.ToList(), addToFilter).ConfigureAwait(false);
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                foreach (var cachedEntity in entities)
                {
                    // A second lifetime for the same entity replaces the earlier timer instead of
                    // adding another.
                    if (_clearRelationDictionary.TryGetValue(cachedEntity.Id, out RefreshEntity refreshEntity))
                    {
                        refreshEntity.Timer.Dispose();
                        _clearRelationDictionary.Remove(cachedEntity.Id);
                    }

                    // Due time and period are both ts; for example, 30 seconds gives a first
                    // reload after 30000 ms and one every 30000 ms after that. The timer passes
                    // the entity id as its state.
                    Timer timer = new Timer(ClearRelations, cachedEntity.Id, (int)ts.TotalMilliseconds, (int)ts.TotalMilliseconds);
                    _clearRelationDictionary.Add(cachedEntity.Id, new RefreshEntity(cachedEntity.Id, clearRelationOnly, timer));

                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// The expression must read a field-marked member of an entity. The comparer reports
        /// "unchanged" when the typed values are equal, and the callback receives the entity, the
        /// new value, then the old value.
        /// </summary>
        public Task<Guid> DetectFieldChangeAsync<T>(System.Linq.Expressions.Expression<Func<T>> expr, Func<IEntity, T, T, Task> toBeCalledOnModify=null) where T : new()
        {
            CheckRestClientStatus();

            GetFieldInfo(expr, out Guid id, out string fieldName, out uint validFlags);
            
            Func<IEntity, IEntity, Task<bool>> comparer = (orignalEntity, newEntity) =>
            {
                T original = orignalEntity.GetField<T>(fieldName);
                T newValue = newEntity.GetField<T>(fieldName);
                bool same = EqualityComparer<T>.Default.Equals(original, newValue);
                return Task.FromResult(same);
            };

            // With no callback, only a shared no-op detector is set up, which keeps the entity's
            // fields refreshed on invalidation.
            if (toBeCalledOnModify != null)
                return DetectChangeAsync(id, validFlags, comparer, (newEntity, oldEntity) => toBeCalledOnModify(newEntity, newEntity.GetField<T>(fieldName), oldEntity.GetField<T>(fieldName)));
            else
                return SetupInvalidateSniffer(id, validFlags, comparer);
                    
        }

        /// <summary>
        /// String variant of the generic overload; values are compared with ordinal string
        /// equality.
        /// </summary>
        public Task<Guid> DetectFieldChangeAsync(System.Linq.Expressions.Expression<Func<string>> expr, Func<IEntity, string, string, Task> toBeCalledOnModify=null)
        {
            CheckRestClientStatus();

            GetFieldInfo(expr, out Guid id, out string fieldName, out uint validFlags);

            Func<IEntity, IEntity, Task<bool>> comparer = (orignalEntity, newEntity) =>
            {
                string original = orignalEntity.GetField(fieldName);
                string newValue = newEntity.GetField(fieldName);
                bool same = original == newValue;
                return Task.FromResult(same);
            };

            if (toBeCalledOnModify != null)
                return DetectChangeAsync(id, validFlags, comparer, (newEntity, oldEntity) => toBeCalledOnModify(newEntity, newEntity.GetField(fieldName), oldEntity.GetField(fieldName)));
            else
                return SetupInvalidateSniffer(id, validFlags, comparer);
        }

        /// <summary>
        /// The body must be a method call whose target is a field read from a constant object, the
        /// shape a lambda has when it uses a captured local. Any other shape fails in the casts
        /// below with an exception.
        /// </summary>
        public Task<Guid> DetectRelationChangeAsync<KnownType>(System.Linq.Expressions.Expression<Func<KnownType>> expression, Func<IEntity, IEntity, Task<bool>> comparer, Func<IEntity, IEntity, Task> toBeCalledOnModify)
        {
            CheckRestClientStatus();
            var member = ((MethodCallExpression)expression.Body).Method;
            // Reads the captured entity out of the closure object to learn which entity id to
            // watch.
            Entity parent = (Entity)((FieldInfo)((MemberExpression)((MethodCallExpression)expression.Body).Object).Member).GetValue(((ConstantExpression)((MemberExpression)((MethodCallExpression)expression.Body).Object).Expression).Value);

            Guid id = parent.Id;

            // The flags come from the called method's own attribute, not from the entity.
            FieldValidFlagsAttribute[] validFlagsAttribute = (FieldValidFlagsAttribute[])member.GetCustomAttributes(typeof(FieldValidFlagsAttribute), false);

            if (validFlagsAttribute == null || validFlagsAttribute.Length == 0)
            {
                throw new Exception("Your relation doesn't have the FieldValidFlagsAttribute");
            }

            uint validFlags = validFlagsAttribute[0].ValidFlags;
            return DetectChangeAsync(id, validFlags, comparer, toBeCalledOnModify);
        }

        /// <summary>
        /// Downloads the entity if needed so there is a cache entry to attach the handler to. The
        /// unlocked ContainsKey is only a shortcut; the real check is repeated under the lock.
        /// </summary>
        public async Task DetectEntityRemovedAsync(Guid id, Func<Guid, Task> toBeCalledOnDelete)
        {
            CheckRestClientStatus();

            if (!_cache.ContainsKey(id))
            {
                var entity = await GetEntityAsync<Entity>(id, true).ConfigureAwait(false);
            }

            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                {
                    cacheEntity.DeleteHandlers.Add(toBeCalledOnDelete);
                }
                else
                {
                    // Reached when the id could not be downloaded, for example if the server has
                    // no such entity.
                    throw new Exception("Entity cache element not found");
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Registers each type in turn, so a failure part way leaves the earlier types registered.
        /// </summary>
        public async Task DetectEntityEventAsync(Guid id, IEnumerable<string> eventTypes, Func<IEventBase, Task> toBeCalledOnEvent)
        {
            CheckRestClientStatus();
            foreach(var eventType in eventTypes)
            {
                await DetectEntityEventAsync(id, eventType, toBeCalledOnEvent).ConfigureAwait(false);
            }
        }

        public async Task DetectEntityEventAsync(Guid id, string eventType, Func<IEventBase, Task> toBeCalledOnEvent)
        {
            CheckRestClientStatus();

            if (!_cache.ContainsKey(id))
            {
                var entity = await GetEntityAsync<Entity>(id, true).ConfigureAwait(false);
            }

            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                {
                    // Throws if this entity already has a handler for this event type; the finally
                    // still releases the lock.
                    cacheEntity.EventHandlers.Add(eventType, toBeCalledOnEvent);
                    // The server filter is keyed by event type only, and OnEventReceived narrows
                    // the events to this entity by SourceEntity.
                    EventFilter filter = new EventFilter();
                    filter.EventTypes.Add(eventType);
                    Guid filterId = await _client.AddToSignalRFilterAsync(filter).ConfigureAwait(false);
                    _registeredFilter.Add(filterId);
                }
                else
                {
                    throw new Exception("Entity cache element not found");
                }
            }
            finally
            {
                _lock.Release();
            }
        }       

        /// <summary>
        /// Downloads and caches the entity if needed, attaches a handler and returns its id, which
        /// is the handle shown to callers. Throws when the entity cannot be cached.
        /// </summary>
        public async Task<Guid> DetectChangeAsync(Guid id, uint validFlags, Func<IEntity, IEntity, Task<bool>> comparer, Func<IEntity, IEntity, Task> toBeCalledOnModify)
        {
            CheckRestClientStatus();

            if (!_cache.ContainsKey(id))
            {
                var entity = await GetEntityAsync<Entity>(id, true);
            }

            ModificationHandler handler = null;
            Func<Task> callTheOutside = null;
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                {
                    handler = new ModificationHandler(validFlags, comparer, toBeCalledOnModify);
                    cacheEntity.ModificationHandlers.Add(handler);
                    // Runs the comparer once against the cached entity compared with itself,
                    // outside the lock. Its result is ignored and any exception is dropped.
                    callTheOutside = async () =>
                    {
                        try
                        {
                            if (comparer != null) await comparer(cacheEntity.Entity, cacheEntity.Entity).ConfigureAwait(false);
                        }
                        catch (Exception) { } // Nobody cares 
                    };
                }
            }
            finally
            {
                _lock.Release();
            }

            if (callTheOutside != null)
            {
                await callTheOutside().ConfigureAwait(false);
            }

            if (handler != null) return handler.Id;

            throw new Exception("Entity cache element not found");
        }

        /// <summary>
        /// Removes every modification handler for the entity, including the shared detector from
        /// SetupInvalidateSniffer. Delete and event handlers stay registered.
        /// </summary>
        public async Task ClearAllDetectionAsync(Guid id)
        {
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                {
                    cacheEntity.ModificationHandlers.Clear();
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Run after log-on to catch up on anything missed while disconnected. Every entity with
        /// modification handlers is queued for a refresh with all its handlers' flags, and every
        /// entity with delete handlers is checked for existence.
        /// </summary>
        public async Task ReEvaluateCachedEntitiesAsync()
        {
            CheckRestClientStatus();
            IEnumerable<CachedEntity> entitiesToVerify;

            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                // Continuous modification handling
                var entitiesToRefresh = _cache.Values.Where(x => x.ModificationHandlers.Count != 0);
                entitiesToVerify = _cache.Values.Where(x => x.DeleteHandlers.Count != 0).ToList();

                lock (_invalidatedEntities)
                {
                    // Start by correctly setting our bitfields
                    foreach (var item in entitiesToRefresh)
                    {
                        uint allFlags = 0;
                        // ORs every handler's flags; for example, handlers with 0x1 and 0x4 give
                        // 0x5, which is then ORed into any flags already pending.
                        item.ModificationHandlers.ForEach(x => allFlags |= x.ValidFlags);
                        if (!_invalidatedEntities.ContainsKey(item.Entity.Id))
                        {
                            _invalidatedEntities.Add(item.Entity.Id, allFlags);
                        }
                        else
                        {
                            _invalidatedEntities[item.Entity.Id] |= allFlags;
                        }
                    }
                }
                // Schedules PerformCacheUpdateAsync, which will take the snapshot built above.
                _debouncerInvalidate.Trigger();
            }
            finally
            {
                _lock.Release();
            }

            if (entitiesToVerify.Count() > 0)
            {
                // Asks only for "Id", which is enough to know whether each entity still exists.
                var queryResult = await _client.GetEntitiesAsync<Model.Entity>(entitiesToVerify.Select(x => x.Entity.Id), new[] { "Id" });

                foreach (var entity in entitiesToVerify)
                {
                    // Get to our local cache, this is done to match the SDK behavior
                    // Our cache is not part of the API and can be cleared which forces a re-eval of the objects we care about
                    // We use the Invalidated event as the "starting point" but part of this is coming from about being
                    // "Disconnected" from the server and miss events. So we need some way to take inventory after the fact.
                    // It may not be perfect but if we missed an event while being disconnected, we should be evaluating those
                    // delete handlers here. 
                    if (!queryResult.Any(x => x.Id == entity.Entity.Id))
                    {
                        // Reuses the removal path, which drops the entry and runs its delete
                        // handlers. That handler is async void, so this call does not wait for it.
                        OnEntityRemoved(this, new EntityRemovedArgs(entity.Entity.Id, entity.Entity.EntityType));
                    }
                }
            }
        }

        /// <summary>
        /// Detection needs the live event stream; every Detect method calls this first and throws
        /// when the streamer is off.
        /// </summary>
        private void CheckRestClientStatus()
        {
            if (!_client.ConnectStreamer)
            {
                throw new Exception("Client rest isn't connected");
            }
        }

        /// <summary>
        /// Two passes: first download only "EntityType" for the ids, then group by type and
        /// download each group with that type's mask, or with the default mask for types without
        /// one. All groups run in one transaction.
        /// </summary>
        private async Task<List<T>> GetEntitiesFromTypeMaskAsync<T>(IEnumerable<Guid> ids) where T : class, IEntity
        {
            List<T> entitiesDownloaded = new List<T>();
            if (EntityTypesMask.Count > 0)
            {

                EntityQuery query = new EntityQuery();
                foreach (var id in ids)
                {
                    query.Guids.Add(id);
                }
                query.Fields.Add("EntityType");

                // Ids the server does not return here are dropped from the second pass and so from
                // the result.
                List<Entity> entities = await _client.GetEntitiesAsync<Entity>(query).ConfigureAwait(false);

                var groupedEntities = entities.GroupBy(item => item.EntityType);

                using (Transaction transaction = _client.CreateTransaction())
                {
                    foreach (var entitiesByGroup in groupedEntities)
                    {
                        FieldList mask = new FieldList(_defaultDownloadMask);
                        if (EntityTypesMask.TryGetValue(entitiesByGroup.Key, out FieldList maskToApplyFromType))
                        {
                            mask = maskToApplyFromType;
                        }

                        await transaction.QueueAsync(_client.GetEntitiesAsync<T>(entitiesByGroup.Select(x => x.Id), mask.ToArray()), (List<T> items) =>
                        {
                            // Null items are skipped, so the result can hold fewer entities than
                            // ids.
                            entitiesDownloaded.AddRange(items.Where(item => item != null));
                            return Task.CompletedTask;
                        });
                    }
                    await transaction.ExecuteAsync();
                }
            }

            return entitiesDownloaded;
        }

        /// <summary>
        /// After the first point of detection, we'll set the field detection for this field
        /// </summary>
        private async Task<Guid> SetupInvalidateSniffer(Guid id, uint validFlags, Func<IEntity, IEntity, Task<bool>> comparer)
        {
            if (!_cache.ContainsKey(id))
            {
                var entity = await GetEntityAsync<Entity>(id, true).ConfigureAwait(false);
            }

            bool setupDetector = false;
            await _lock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (_cache.TryGetValue(id, out CachedEntity cacheEntity))
                {
                    // Creates only one detector - can't have a fine comparer for this
                    if (!cacheEntity.ModificationHandlers.Any(x => x.ValidFlags == validFlags))
                    {
                        setupDetector = true;
                    }
                }
            }
            finally
            {
                _lock.Release();
            }

            if (setupDetector)
            {
                // The no-op action still makes PerformCacheUpdateAsync swap in the refreshed
                // entity when a matching invalidation arrives.
                return await DetectChangeAsync(id, validFlags, comparer, (newEntity, oldEntity) =>
                {
                    // Nothing else to do here
                    return Task.CompletedTask;
                }).ConfigureAwait(false);
            }

            return Guid.Empty;
        }

        private void GetFieldInfo<T>(System.Linq.Expressions.Expression<Func<T>> expr, out Guid id, out string name, out uint validFlags) where T : new()
        {
           GetFieldInfo((expr.Body as System.Linq.Expressions.MemberExpression), out id, out name, out validFlags);
        }

        private void GetFieldInfo(System.Linq.Expressions.Expression<Func<string>> expr, out Guid id, out string name, out uint validFlags)
        {
            GetFieldInfo((expr.Body as System.Linq.Expressions.MemberExpression), out id, out name, out validFlags);
        }

        /// <summary>
        /// Outputs stay at their empty defaults when the expression is not a member read. The wire
        /// name comes from FieldAttribute when present, otherwise from the member name.
        /// </summary>
        private void GetFieldInfo(System.Linq.Expressions.MemberExpression mexpr, out Guid id, out string name, out uint validFlags)
        {
            name = string.Empty;
            validFlags = 0;
            id = Guid.Empty;

            if (mexpr == null)
            {
                return;
            }
            if (mexpr.Member == null)
            {
                return;
            }

            FieldAttribute[] fieldAttribute = (FieldAttribute[])mexpr.Member.GetCustomAttributes(typeof(FieldAttribute), false);
            if (fieldAttribute == null || fieldAttribute.Length == 0)
            {
                name = mexpr.Member.Name;
            }
            else
            {
                name = fieldAttribute[0].Name;
            }

            FieldValidFlagsAttribute[] validFlagsAttribute = (FieldValidFlagsAttribute[])mexpr.Member.GetCustomAttributes(typeof(FieldValidFlagsAttribute), false);

            // Without flags the field could never match an invalidation, so registration is
            // refused.
            if (validFlagsAttribute == null || validFlagsAttribute.Length == 0)
            {
                throw new Exception("Your field doesn't have the FieldValidFlagsAttribute");
            }

            validFlags = validFlagsAttribute[0].ValidFlags;

            // The member read must be on another member read, itself on a constant; any other
            // shape fails these casts.
            var entityMemberInfo = (MemberExpression)mexpr.Expression;
            ConstantExpression parent = (ConstantExpression)entityMemberInfo.Expression;
            // When the constant is itself an Entity, the id is taken from that constant. Otherwise
            // the entity is read from the captured field of the constant object.
            if (parent.Value is Entity)
            {
                Entity castedEntity = (Entity)parent.Value;
                id = castedEntity.Id;
            }
            else 
            {
                var entity = parent.Value;
                Entity castedEntity = (Entity)((FieldInfo)entityMemberInfo.Member).GetValue(entity);
                id = castedEntity.Id;
            }


        }

        /// <summary>
        /// Debouncer callback. It snapshots and clears the pending flags, downloads fresh copies,
        /// swaps them into the cache under the lock, runs comparers and then actions outside the
        /// lock. Each handler is notified at most once per run.
        /// </summary>
        private async Task PerformCacheUpdateAsync()
        {
            Dictionary<Guid, Tuple<ModificationHandler, IEntity, IEntity>> toNotify = new Dictionary<Guid, Tuple<ModificationHandler, IEntity, IEntity>>();
            Dictionary<Guid, uint> ids;
            lock (_invalidatedEntities)
            {
                // Copy-then-clear lets new invalidations accumulate for the next debounce while
                // this one runs.
                ids = new Dictionary<Guid, uint>(_invalidatedEntities);
                _invalidatedEntities.Clear();
            }

            if (ids.Count == 0) return;

            try
            {
                List<Entity> entities;

                // Same mask choice as a read without explicit fields.
                if (EntityTypesMask.Count == 0)
                {
                    entities = await _client.GetEntitiesAsync<Entity>(ids.Keys, _defaultDownloadMask, null).ConfigureAwait(false);
                }
                else
                {
                    entities = await GetEntitiesFromTypeMaskAsync<Entity>(ids.Keys).ConfigureAwait(false);
                }


                List<Tuple<ModificationHandler, IEntity, IEntity>> candidates = new List<Tuple<ModificationHandler, IEntity, IEntity>>();
                await _lock.WaitAsync().ConfigureAwait(false);
                try
                {
                foreach (var entity in entities)
                {
                    // Update cache & detect if we need to warn the user of a change
                    if (_cache.TryGetValue(entity.Id, out CachedEntity cachedElement))
                    {
                        IEntity oldEntity = cachedElement.Entity;
                        // The cache now holds the new object, and the old one is kept only to hand
                        // to the comparer and action.
                        cachedElement.Entity = entity;
                        uint invalidatedFlags = ids[entity.Id];
                        foreach (ModificationHandler handler in cachedElement.ModificationHandlers)
                        {
                            if (handler.Action == null || toNotify.ContainsKey(handler.Id))
                            {
                                continue;
                            }

                            // For example, pending flags 0x2 and handler flags 0x3 give 0x2 & 0x3
                            // = 0x2, so it is a candidate; handler flags 0x4 give 0 and it is
                            // skipped.
                            if ((handler.ValidFlags & invalidatedFlags) != 0) // We care about these flags
                            {
                                candidates.Add(new Tuple<ModificationHandler, IEntity, IEntity>(handler, entity, oldEntity));
                                
                            }
                        }
                    }
                }
                }
                finally
                {
                    _lock.Release();
                }

                foreach (var candidate in candidates)
                {
                    ModificationHandler handler = candidate.Item1;
                    if (toNotify.ContainsKey(handler.Id)) continue;

                    bool shouldNotify = true;

                    // The comparer receives the new entity first. A handler without a comparer is
                    // notified on every matching invalidation.
                    if(handler.Comparer!=null) shouldNotify = !await handler.Comparer(candidate.Item2, candidate.Item3).ConfigureAwait(false);

                    if(shouldNotify)  toNotify.Add(handler.Id, candidate);
                }
            } 
            catch(Exception e)
            {
                // A failed download or comparer ends this run. Its snapshot of flags has already
                // been cleared, so those ids are only refreshed on a later invalidation.
                Console.WriteLine(e.ToString());
            }

            // Always notify outside the locks
            foreach (var notify in toNotify.Values)
            {
                try
                {
                    var handler = notify.Item1;
                    // Action gets the new entity first and the old one second; one failing action
                    // does not stop the others.
                    await handler.Action(notify.Item2, notify.Item3).ConfigureAwait(false);
                }
                catch (Exception) { } // Nobody cares 
            }
        }

        /// <summary>
        /// Timer callback on a thread-pool thread. It reloads the cached entity, or only its
        /// relations when ClearRelationOnly is set, and reports failures to the diagnostic manager
        /// instead of throwing.
        /// </summary>
        private async void ClearRelations(object state)
        {
            try
            {
                var id = (Guid)state;
                _clearRelationDictionary.TryGetValue(id, out RefreshEntity toClear);
                if (toClear != null)
                {
                    _cache.TryGetValue(id, out CachedEntity cachedEntity);
                    if (cachedEntity != null)
                    {
                        await cachedEntity.Entity.ReloadAsync(toClear.ClearRelationOnly).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                _client?.DiagnosticManager?.SendTraceAsync("Warning", nameof(EntityCacheTask), "Failed to clear entity relations", e, true).FireAndForget();
            }
        }

        #region Events

        /// <summary>
        /// Async void event handler, so everything is caught here. The entry is removed under the
        /// lock, and its delete handlers run afterwards with the removed id.
        /// </summary>
        private async void OnEntityRemoved(object sender, EntityRemovedArgs e)
        {
            try
            {
                List<CachedEntity> removed = new List<CachedEntity>();
                await _lock.WaitAsync().ConfigureAwait(false);
                try
                {
                    if (_cache.TryGetValue(e.Id, out CachedEntity cachedElement))
                    {
                        removed.Add(cachedElement);
                        _cache.Remove(e.Id);
                    }
                }
                finally
                {
                    _lock.Release();
                }

                // Outside the lock since we remove it from the cache
                foreach (var cachedElement in removed)
                {
                    foreach (Func<Guid, Task> handler in cachedElement.DeleteHandlers)
                    {
                        try
                        {
                            await handler(e.Id).ConfigureAwait(false);
                        }
                        catch (Exception) { } // Nobody cares
                    }
                }

            }
            catch (Exception ex)
            {
                _client?.DiagnosticManager?.SendTraceAsync("Warning", nameof(EntityCacheTask), nameof(OnEntityRemoved), ex, true).FireAndForget();
            }

        }

        /// <summary>
        /// An invalidation is queued only for cached entities that have a handler whose flags
        /// overlap the event's flags. The debouncer is triggered for any cached entity, even when
        /// nothing matched.
        /// </summary>
        private async void OnEntityInvalidated(object sender, EntityInvalidatedArgs e)
        {
            try
            {
                await _lock.WaitAsync().ConfigureAwait(false);
                try
                {
                    if (_cache.TryGetValue(e.Id, out CachedEntity cachedElement))
                    {
                        foreach (ModificationHandler ele in cachedElement.ModificationHandlers)
                        {
                            if ((e.Flags & ele.ValidFlags) != 0)
                            {
                                lock (_invalidatedEntities)
                                {
                                    // The first matching handler inserts the event's flags and
                                    // stops the loop. When an entry already exists, the flags are
                                    // ORed in and the loop goes on.
                                    if (!_invalidatedEntities.ContainsKey(e.Id))
                                    {
                                        _invalidatedEntities.Add(e.Id, e.Flags);
                                        break;
                                    }
                                    _invalidatedEntities[e.Id] |= e.Flags;
                                }
                            }
                        }
                        _debouncerInvalidate.Trigger();
                    }
                }
                finally
                {
                    _lock.Release();
                }
            }
            catch (Exception ex)
            {
                _client?.DiagnosticManager?.SendTraceAsync("Warning", nameof(EntityCacheTask), nameof(OnEntityInvalidated), ex, true).FireAndForget();
            }
        }

        /// <summary>
        /// Collects the handler registered for this event's type on its source entity, then calls
        /// it after releasing _lock.
        /// </summary>
        private async void OnEventReceived(object sender, EventReceivedArgs e)
        {
            try
            {
                List<Func<EventBase, Task>> toCall = new List<Func<EventBase, Task>>();
                await _lock.WaitAsync().ConfigureAwait(false);
                try
                {
                    if(_cache.TryGetValue(e.Event.SourceEntity, out CachedEntity cachedElement))
                    {
                        foreach (KeyValuePair<string, Func<EventBase, Task>> handler in cachedElement.EventHandlers)
                        {
                            if (handler.Key == e.Event.EventType)
                            {
                                // Like the delete and modify paths, event handlers run after
                                // _lock is released, so a handler may call other cache methods.
                                toCall.Add(handler.Value);
                            }
                        }
                    }
                    
                }
                finally
                {
                    _lock.Release();
                }

                foreach (Func<EventBase, Task> eventHandler in toCall)
                {
                    try
                    {
                        await eventHandler(e.Event).ConfigureAwait(false);
                    }
                    catch (Exception) { } // Nobody cares
                }
            }
            catch (Exception ex)
            {
                _client?.DiagnosticManager?.SendTraceAsync("Warning", nameof(EntityCacheTask), nameof(OnEventReceived), ex, true).FireAndForget();
            }
        }

        /// <summary>
        /// Only the transition to logged-on triggers re-evaluation; log-off does nothing here.
        /// </summary>
        private async void OnLogonStateChanged(object sender, LogonStateChangedArgs e)
        {
            try
            {
                if (e.LoggedOn)
                {
                    await ReEvaluateCachedEntitiesAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                _client?.DiagnosticManager?.SendTraceAsync("Warning", nameof(EntityCacheTask), nameof(OnLogonStateChanged), ex, true).FireAndForget();
            }
        }
        #endregion
    }
}
