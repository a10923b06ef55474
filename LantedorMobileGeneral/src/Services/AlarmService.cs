/*
 * Tracks the current user's active alarm instances in memory, indexes them by every entity they
 * concern, and publishes each indexed entity's top alarm color to the UI. Initialization runs at
 * construction when already logged on and again on every Connected event. It rebuilds the entity
 * cache, loads the user's related alarms, queries their active instances through an alarm report,
 * and registers an event filter for alarm events. Incoming events arrive through the event
 * aggregator and are dispatched by type to handlers that update both dictionaries under locks and
 * raise Triggered or Acknowledged. Separate query helpers turn report results into AlarmInstance
 * objects and gather related entities and camera video data for one alarm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.General.Data;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using IAlarmInstance = Lantedor.Mobile.Interfaces.Services.IAlarmInstance;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Queries;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Events;
using Lantedor.Workspace.Pages;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Services
{
    /// <summary>
    /// Also acts as a page count provider: ItemCount counts a fresh snapshot of the tracked
    /// instances.
    /// </summary>
    internal sealed class AlarmService : IAlarmService, IDisposable, IPageCountProvider
    {
        /// <summary>
        /// Maps instance id to instance and doubles as its own lock object. Entries are added only
        /// when the id is absent, removed on acknowledgment and cleared on a full refresh.
        /// </summary>
        private readonly Dictionary<int, IAlarmInstance> _alarms = new Dictionary<int, IAlarmInstance>();
        /// <summary>
        /// Keyed by alarm id, source id and each attached entity id, so one instance sits in
        /// several lists. Each list is kept ordered by ascending priority and then newest trigger
        /// first, so its first item supplies the color published for that entity.
        /// </summary>
        private readonly Dictionary<Guid, List<IAlarmInstance>> _activeAlarms = new Dictionary<Guid, List<IAlarmInstance>>();
        /// <summary>
        /// Holds the ids of users and alarms whose change detection is already registered on the
        /// current cache. InitAsync clears it because the registrations belong to the cache it
        /// disposes.
        /// </summary>
        private readonly HashSet<Guid> _detectionRegistrationDone = new HashSet<Guid>();

        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICameraExtractorService _cameraExtractorService;

        /// <summary>
        /// Replaced on every InitAsync. It is null before the first initialization and after
        /// Dispose, and the query methods dereference it without a check.
        /// </summary>
        private IEntityCacheTask _entityCache;
        /// <summary>
        /// Guid.Empty means no filter is registered; Dispose uses this to decide whether to remove
        /// one.
        /// </summary>
        private Guid _registeredEventFilter;

        /// <summary>
        /// Passed as MaxResultsCount to every alarm report built in this class.
        /// </summary>
        public int MaxResultShown { get; private set; } = 100;

        #region Public Events

        public event EventHandler<AcknowledgedEventArgs> Acknowledged;
        public event EventHandler<LoadedEventArgs> Loaded;
        public event EventHandler<TriggeredEventArgs> Triggered;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Gets the number of items in alarm instances list.
        /// </summary>
        public int ItemCount => ActiveAlarms.Count;

        /// <summary>
        /// Returns a read-only copy taken under the lock, so callers can enumerate it while event
        /// handlers change _alarms. Later changes do not show up in a copy already returned. Order
        /// follows the dictionary, not priority.
        /// </summary>
        public IList<IAlarmInstance> ActiveAlarms
        {
            get
            {
                lock (_alarms)
                {
                    var snapshot = _alarms.Values.ToList();

                    return new ReadOnlyCollection<IAlarmInstance>(snapshot);
                }
            }
        }

        public bool IsLoaded { get; private set; }

        #endregion Public Properties

        #region Constructor

        public AlarmService(IWorkspaceSecurityCenterClient scClient,
            IEventAggregator eventAggregator,
            ICameraExtractorService cameraExtractorService)
        {
            _workspaceSecurityCenterClient = scClient;
            // Subscribed before the logged-on check, so a later reconnect also triggers
            // initialization.
            _workspaceSecurityCenterClient.Connected += OnWorkspaceSecurityCenterClientConnected;

            _eventAggregator = eventAggregator;
            // Both aggregator handlers are subscribed with the EventAggregator.CallOnUIThread
            // option.
            _eventAggregator?.GetEvent<EntityStateUIUpdateRequestEvent>()
                ?.Subscribe(OnEntityStateColorRequestEventReceived, EventAggregator.CallOnUIThread);
            _eventAggregator?.GetEvent<EventReceivedEvent>()
                ?.Subscribe(OnSecurityCenterEventReceived, EventAggregator.CallOnUIThread);

            _cameraExtractorService = cameraExtractorService;

            // When the client is not yet logged on, initialization waits for the Connected
            // handler. The task is not awaited; InitAsync traces its own exceptions.
            if (_workspaceSecurityCenterClient.IsLoggedOn)
            {
                Task.Run(InitAsync);
            }
        }

        #endregion Constructor

        #region Public IAlarmService methods

        /// <summary>
        /// Returns null when the instance id is not tracked.
        /// </summary>
        public IAlarmInstance Get(int instanceId)
        {
            IAlarmInstance alarmInstance;
            lock (_alarms)
            {
                _alarms.TryGetValue(instanceId, out alarmInstance);
            }
            return alarmInstance;
        }

        public IList<IAlarmInstance> GetEntityActiveAlarms(Entity entity)
        {
            // A null entity yields null, not an empty list.
            if (entity == null)
                return null;

            return GetEntityActiveAlarms(entity.Id);
        }

        /// <summary>
        /// Returns the list stored in the index, not a copy, or null when the entity has no entry.
        /// Acknowledgment later edits that list in place, while an insert replaces it with a new
        /// sorted list.
        /// </summary>
        public IList<IAlarmInstance> GetEntityActiveAlarms(Guid entityId)
        {
            List<IAlarmInstance> alarms;
            lock (_activeAlarms)
            {
                _activeAlarms.TryGetValue(entityId, out alarms);
            }
            return alarms;
        }

        /// <summary>
        /// Returns the non-video related entities followed by VideoWidgetData for cameras,
        /// including cameras extracted from sequences. The default seek time is the trigger time
        /// minus the alarm's PlaybackPreTriggerTime in seconds. For example, a trigger at 10:00:30
        /// with a value of 20 seeks to 10:00:10.
        /// </summary>
        public async Task<List<object>> GetRelevantEntities(IAlarmInstance alarmInstance, DateTime? seekTime = default)
        {
            var result = new List<object>();
            // Passing the source id puts the trigger source first in the related list, ahead of
            // the attached entities.
            var entities = await GetRelatedEntitiesAsync(alarmInstance.AlarmId, alarmInstance.SourceId);
            result.AddRange(entities.Where(e => e.EntityType != "Cameras" && e.EntityType != "Sequences"));
            var alarmEntity = await _entityCache.GetEntityAsync<AlarmEntity>(alarmInstance.AlarmId, true);
            result.AddRange(await PopulateVideoDataAsync(alarmEntity, entities, seekTime ?? alarmInstance.TriggerTime - TimeSpan.FromSeconds(alarmEntity.PlaybackPreTriggerTime)));

            return result;
        }

        /// <summary>
        /// Unlike the instance overload, no source entity is added and the caller's seek time is
        /// used as given.
        /// </summary>
        public async Task<List<object>> GetRelevantEntities(AlarmEntity alarmEntity, DateTime seekTime)
        {
            var result = new List<object>();

            // Re-reads the alarm through the cache, whose Alarms field mask includes
            // AlarmVideoMode and PlaybackPreTriggerTime, instead of relying on the passed object.
            alarmEntity = await _entityCache.GetEntityAsync<AlarmEntity>(alarmEntity.Id, true);
            var entities = await GetRelatedEntitiesAsync(alarmEntity.Id);

            result.AddRange(entities.Where(e => e.EntityType != "Cameras" && e.EntityType != "Sequences"));
            result.AddRange(await PopulateVideoDataAsync(alarmEntity, entities, seekTime));

            return result;
        }

        /// <summary>
        /// The report is filtered to one instance id. The result is null when nothing matches.
        /// </summary>
        public async Task<IAlarmInstance> GetAlarmInstance(int alarmInstanceId)
        {
            var report = new AlarmReport()
            {
                EntityLookup = true,
                MaxResultsCount = MaxResultShown,
                InstanceId = alarmInstanceId
            };

            var alarmsResult = await ExecuteAlarmReport(report);
            return alarmsResult.FirstOrDefault();
        }

        /// <summary>
        /// Returns an empty list when the current user is not found in the cache.
        /// </summary>
        public async Task<List<IAlarmEntity>> GetCurrentUserRelatedAlarms()
        {
            var relatedAlarms = new List<IAlarmEntity>();
            var currentUser = await _entityCache.GetEntityAsync<UserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId, true);

            if (currentUser != null)
            {
                relatedAlarms.AddRange(await GetUserRelatedAlarms(currentUser));
            }

            return relatedAlarms;
        }

        public async Task<List<IAlarmInstance>> QueryAlarmsAsync(List<Guid> alarmIds, bool activeOnly)
        {
            // An empty id list returns at once without sending a report.
            if (!alarmIds.Any())
            {
                return new List<IAlarmInstance>();
            }

            var report = new AlarmReport()
            {
                EntityLookup = true,
                MaxResultsCount = MaxResultShown
            };

            // The three states cover the values this class itself assigns to live instances:
            // "Active" on trigger and "SourceConditionInvestigating" on investigation.
            if (activeOnly)
            {
                report.States.AddRange(new List<string>
                {
                    "Active",
                    "AcknowledgeRequired",
                    "SourceConditionInvestigating"
                });
            }

            report.Alarms.AddRange(alarmIds);
            return await ExecuteAlarmReport(report);
        }

        #endregion Public IAlarmService methods

        #region Private methods

        /// <summary>
        /// Builds AlarmInstance objects from the report result. Attached entity ids and colors are
        /// gathered per alarm first, and names come from the result's entity lookup. The list is
        /// empty when the result or either of its collections is null. It is ordered the same way
        /// as the per-entity lists.
        /// </summary>
        private async Task<List<IAlarmInstance>> ExecuteAlarmReport(AlarmReport report)
        {
            var instances = new List<IAlarmInstance>();
            AlarmReportResult result = await _workspaceSecurityCenterClient.QueryAsync<AlarmReportResult>(report);

            if (result != null)
            {
                var alarmInstances = result.AlarmInstances;
                var entityLookup = result.EntityLookup;

                if (alarmInstances != null && entityLookup != null)
                {
                    // Both lookups are keyed by alarm Guid and built once per distinct alarm, not
                    // once per instance.
                    var attachedEntities = await GetAttachedEntitiesIdsAsync(alarmInstances);
                    var alarmColors = await GetAlarmsColorsAsync(alarmInstances);

                    foreach (var alarmInstance in alarmInstances)
                    {
                        // TryGetValue leaves the out value null when an id is missing, so any of
                        // these names can be null.
                        entityLookup.TryGetValue(alarmInstance.Guid, out var alarmName);
                        entityLookup.TryGetValue(alarmInstance.TriggerEntity, out var sourceName);
                        entityLookup.TryGetValue(alarmInstance.AckBy, out var ackByName);
                        entityLookup.TryGetValue(alarmInstance.InvestigatedBy, out var investigatedByName);

                        var instance = new AlarmInstance(alarmInstance, alarmName, sourceName, ackByName, investigatedByName, attachedEntities[alarmInstance.Guid], alarmColors[alarmInstance.Guid]);
                        instances.Add(instance);
                    }
                }
            }

            // Lower priority values come first, and ties put the newest trigger first. For
            // example, (2, 11:00), (1, 09:00) and (1, 10:00) become (1, 10:00), (1, 09:00), (2,
            // 11:00).
            return instances.OrderBy(r => r.Priority).ThenByDescending(r => r.TriggerTime).ToList();
        }

        /// <summary>
        /// Cameras get playback data at seekTime when the alarm's video mode is "Playback" and live
        /// data otherwise. With a null alarmEntity the result is empty, though sequence extraction
        /// still runs.
        /// </summary>
        private async Task<List<VideoWidgetData>> PopulateVideoDataAsync(AlarmEntity alarmEntity, IList<Entity> entities, DateTime seekTime)
        {
            var cameraEntities = entities.Where(entity => entity.EntityType == "Cameras").Cast<CameraEntity>().ToList();
            var sequenceEntities = entities.Except(cameraEntities).Where(entity => entity.EntityType == "Sequences").Cast<SequenceEntity>().ToList();

            if (sequenceEntities.Any())
            {
                var cameras = await _cameraExtractorService.ExtractCamerasAsync(sequenceEntities);
                // OfType keeps only the extracted results that are CameraEntity instances.
                cameraEntities.AddRange(cameras.OfType<CameraEntity>());
            }

            var videoWidgetDatas = new List<VideoWidgetData>();
            if (alarmEntity != null)
            {
                foreach (var camera in cameraEntities)
                {
                    if (alarmEntity.AlarmVideoMode == "Playback")
                    {
                        videoWidgetDatas.Add(new VideoWidgetData(camera, seekTime));
                    }
                    else
                    {
                        videoWidgetDatas.Add(new VideoWidgetData(camera));
                    }
                }
            }
            return videoWidgetDatas;
        }

        /// <summary>
        /// Fetches the alarm and the optional source in one cache call, then adds the alarm's
        /// attached entities after the source. The alarm entity itself is never added. Any
        /// exception is traced and whatever was collected so far is returned.
        /// </summary>
        private async Task<IList<Entity>> GetRelatedEntitiesAsync(Guid alarmId, Guid? sourceId = default)
        {
            AlarmEntity alarmEntity = default;
            List<Entity> relatedEntities = new List<Entity>();

            try
            {
                var ids = new List<Guid>() { alarmId };
                if (sourceId.HasValue) ids.Add(sourceId.Value);

                var entities = await _entityCache.GetEntitiesAsync<Entity>(ids);
                var attachedEntities = new ObservableCollection<IEntity>();
                foreach (var entity in entities)
                {
                    // The assignment inside the condition captures the AlarmEntity only for the
                    // entry whose id is the alarm id.
                    if (entity.Id == alarmId && (alarmEntity = entity as AlarmEntity) != null)
                    {
                        attachedEntities = await alarmEntity.GetAttachedEntitiesAsync();
                    }

                    if (sourceId.HasValue && entity.Id == sourceId)
                    {
                        relatedEntities.Add(entity);
                    }
                }

                // If the alarm was not found, attachedEntities is still the empty collection, so
                // this requests no ids.
                relatedEntities.AddRange(await _entityCache.GetEntitiesAsync<Entity>(attachedEntities
                    .Select(item => item.Id)
                    .ToList()));
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Unable to retrieve alarm's instance related entities", ex, this);
            }

            return relatedEntities;
        }

        /// <summary>
        /// Returns an empty list for a null user. OfType keeps only the results that implement
        /// IAlarmEntity.
        /// </summary>
        private async Task<List<IAlarmEntity>> GetUserRelatedAlarms(UserEntity user)
        {
            var relatedAlarms = new List<IAlarmEntity>();

            if (user != null)
            {
                var relatedEntities = await user.GetRelatedAlarmsAsync(new QueryFilter("*"));
                relatedAlarms.AddRange(relatedEntities.OfType<IAlarmEntity>());
            }

            return relatedAlarms;
        }

        /// <summary>
        /// Order matters. The old cache is disposed and the registration set cleared together, the
        /// new cache gets the alarm field mask before any alarm is read, and the alarm list is
        /// loaded before the event filter is added. Errors are traced, not rethrown.
        /// </summary>
        private async Task InitAsync()
        {
            try
            {
                _entityCache?.Dispose();
                _detectionRegistrationDone.Clear();
                _entityCache = _workspaceSecurityCenterClient.BuildEntityMonitor(1000, 10000);
                // These are the alarm fields read later: DistributionMode in triggered handling,
                // Priority and Color for instances, and AlarmVideoMode and PlaybackPreTriggerTime
                // for video data.
                _entityCache.AddEntityTypeMask("Alarms",
                    new FieldList(new[] { "DistributionMode", "Priority", "AlarmVideoMode", "PlaybackPreTriggerTime", "Color" }));

                await RefreshFullAlarmsListAsync();
                await RegisterDefaultFilterAsync();
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while initializing the Alarm service", ex);
            }
        }

        /// <summary>
        /// An instance whose id is already tracked is not re-added to _alarms, but the full list is
        /// still passed to the entity index step.
        /// </summary>
        private void InsertAlarmInstances(List<IAlarmInstance> alarmInstances)
        {
            lock (_alarms)
            {
                foreach (var alarmInstance in alarmInstances)
                {
                    if (!_alarms.ContainsKey(alarmInstance.InstanceId))
                    {
                        _alarms.Add(alarmInstance.InstanceId, alarmInstance);
                    }
                }
            }

            // Runs after the _alarms lock is released; it takes the _activeAlarms lock itself.
            InsertAlarmRelatedEntitiesAsync(alarmInstances);
        }

        /// <summary>
        /// Indexes each instance under its alarm id, source id and attached entity ids, re-sorts
        /// each touched list and publishes its first item's color. For example, an entity holding a
        /// priority 3 instance that receives a priority 1 instance publishes the priority 1 color.
        /// </summary>
        private void InsertAlarmRelatedEntitiesAsync(List<IAlarmInstance> alarmInstances)
        {
            lock (_activeAlarms)
            {
                foreach (var alarmInstance in alarmInstances)
                {
                    var relatedEntitiesIds = new List<Guid> { alarmInstance.AlarmId, alarmInstance.SourceId };
                    relatedEntitiesIds.AddRange(alarmInstance.AttachedEntities);

                    foreach (var entityId in relatedEntitiesIds)
                    {
                        if (_activeAlarms.TryGetValue(entityId, out var alarms))
                        {
                            alarms.Add(alarmInstance);
                        }
                        else
                        {
                            _activeAlarms.Add(entityId, new List<IAlarmInstance>() { alarmInstance });
                        }

                        // Assigns a new sorted list, so a list returned earlier by
                        // GetEntityActiveAlarms does not see this addition.
                        _activeAlarms[entityId] = _activeAlarms[entityId].OrderBy(r => r.Priority).ThenByDescending(r => r.TriggerTime).ToList();

                        // Only publish the alarm with highest priority
                        PublishAlarmColor(entityId, _activeAlarms[entityId].FirstOrDefault()?.Color);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the instance from _alarms and then from every entity list that holds it,
        /// republishing each list's new first color. Unknown instance ids are ignored and raise no
        /// event. Lists that become empty stay in the dictionary, and a null color is published for
        /// them.
        /// </summary>
        private void ProcessAlarmAcknowledged(AlarmAcknowledgedEvent e)
        {
            try
            {
                var instanceId = e.InstanceId;
                IAlarmInstance alarm;
                lock (_alarms)
                {
                    if (_alarms.TryGetValue(instanceId, out alarm))
                    {
                        _alarms.Remove(instanceId);
                    }
                }

                if (alarm != null)
                {
                    lock (_activeAlarms)
                    {
                        foreach (var alarms in _activeAlarms)
                        {
                            if (alarms.Value.Contains(alarm))
                            {
                                // Only the list value is modified, not the dictionary, so the
                                // enumeration of _activeAlarms can continue.
                                alarms.Value.Remove(alarm);

                                // Only publish the alarm with highest priority
                                var ack = alarms.Value.FirstOrDefault();
                                PublishAlarmColor(alarms.Key, ack?.Color);
                            }
                        }
                    }

                    Acknowledged?.Invoke(this, new AcknowledgedEventArgs(new List<IAlarmInstance> { alarm }));
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while processing the alarm acknowledged event", ex);
            }

        }

        /// <summary>
        /// async void because the dispatcher calls it without awaiting. The dispatch loop moves on
        /// at the first await, and exceptions are caught here. An instance is built only when the
        /// current user is a recipient and the distribution mode or the propagation level allows
        /// it.
        /// </summary>
        private async void ProcessAlarmTriggered(AlarmTriggeredEvent e)
        {
            try
            {
                // The event's source entity is the alarm itself; its trigger entity becomes the
                // instance's source.
                var alarmId = e.SourceEntity;
                var alarm = await _entityCache.GetEntityAsync<AlarmEntity>(alarmId, true);

                if (alarm != null && _workspaceSecurityCenterClient?.IdentityClaims != null)
                {
                    var recipient = await alarm.GetRecipientAsync(_workspaceSecurityCenterClient.IdentityClaims.UserId, true);
                    if (recipient != null && recipient.Count > 0)
                    {
                        // A non-simultaneous alarm reaches this user only at the level of the
                        // first recipient entry. For example, an entry at level 2 ignores an event
                        // raised at level 1.
                        if (alarm.DistributionMode == "Simultaneous" ||
                            recipient.First().PropagationLevel == e.PropagationLevel)
                        {
                            var attachedEntities = await alarm.GetAttachedEntitiesAsync(new QueryFilter("Id"));
                            // The new instance starts as "Active" with empty acknowledgment and
                            // investigation fields: Guid.Empty, DateTime.MinValue and
                            // string.Empty.
                            var instance = new AlarmInstance(e.InstanceId, alarmId, e.SourceEntityDesc, (int)alarm.Priority,
                                e.TriggerEntity, e.TriggerEntityDesc, "Active",
                                e.TriggeredTime, e.TriggerEvent, Guid.Empty,
                                DateTime.MinValue, string.Empty, Guid.Empty, DateTime.MinValue, string.Empty, attachedEntities.Select(item => item.Id).ToList(), alarm.Color);

                            InsertAlarmInstances(new List<IAlarmInstance> { instance });
                            Triggered?.Invoke(this, new TriggeredEventArgs(new List<IAlarmInstance> { instance }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while processing the alarm triggered event", ex);
            }
        }

        /// <summary>
        /// Updates a tracked AlarmInstance in place, so every list in the entity index sees the
        /// change through the same object. Untracked ids and other IAlarmInstance implementations
        /// are ignored, and no event is raised.
        /// </summary>
        private async void ProcessAlarmInvestigating(AlarmInvestigatingEvent e)
        {
            try
            {
                IAlarmInstance instance;
                lock (_alarms)
                {
                    _alarms.TryGetValue(e.InstanceId, out instance);
                }

                if (instance is AlarmInstance alarmInstance)
                {
                    alarmInstance.State = "SourceConditionInvestigating";
                    alarmInstance.InvestigatedBy = e.InvestigatedBy;
                    alarmInstance.InvestigatedTime = e.Timestamp;

                    // Looks the investigator up through the client directly rather than through
                    // _entityCache.
                    var investigatedBy = await _workspaceSecurityCenterClient.GetEntityAsync<UserEntity>(e.InvestigatedBy);

                    if (investigatedBy != null)
                    {
                        alarmInstance.InvestigatedByName = investigatedBy.Name;
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while processing the alarm investigating event", ex);
            }

        }

        /// <summary>
        /// Both dictionaries are cleared before the queries are awaited, so Get and ActiveAlarms
        /// return nothing until reloading finishes. IsLoaded is set and Loaded raised even when the
        /// user is not found; the list passed is then empty.
        /// </summary>
        private async Task RefreshFullAlarmsListAsync()
        {
            lock (_alarms)
            {
                _alarms.Clear();
            }
            lock (_activeAlarms)
            {
                _activeAlarms.Clear();
            }

            var activeAlarms = new List<IAlarmInstance>();
            var currentUser = await _entityCache.GetEntityAsync<UserEntity>(_workspaceSecurityCenterClient.IdentityClaims.UserId, true);

            if (currentUser != null)
            {
                var currentUserAlarms = await GetUserRelatedAlarms(currentUser);
                // The relation-change callback registered here calls this method again; the
                // registration set keeps the nested call from registering twice.
                await RegisterDetectionChanges(currentUser, currentUserAlarms);
                await _entityCache.AddEntitiesAsync(currentUserAlarms, true);
                var currentUserAlarmIds = currentUserAlarms.Select(alarm => alarm.Id).ToList();
                activeAlarms = await QueryAlarmsAsync(currentUserAlarmIds, true);

                if (activeAlarms.Any())
                {
                    InsertAlarmInstances(activeAlarms);
                }
            }

            IsLoaded = true;
            Loaded?.Invoke(this, new LoadedEventArgs(activeAlarms));
        }

        /// <summary>
        /// Batches one attached-entity query per distinct alarm in a single transaction. The queued
        /// callbacks fill the lists, so the lists are complete only after ExecuteAsync. alarmId is
        /// declared inside the loop, so each callback writes to its own alarm's entry.
        /// </summary>
        private async Task<Dictionary<Guid, List<Guid>>> GetAttachedEntitiesIdsAsync(List<Lantedor.Sdk.Rest.Client.Client.Interfaces.IAlarmInstance> alarmInstances)
        {
            var attachedEntities = new Dictionary<Guid, List<Guid>>();
            using (var transaction = _workspaceSecurityCenterClient.CreateTransaction())
            {
                foreach (var alarmInstance in alarmInstances)
                {
                    Guid alarmId = alarmInstance.Guid;

                    if (attachedEntities.ContainsKey(alarmId))
                        continue;

                    // The entry is added before the cache lookup, so an alarm missing from the
                    // cache still maps to an empty list, which ExecuteAlarmReport's indexer relies
                    // on.
                    attachedEntities.Add(alarmId, new List<Guid>());
                    var alarm = await _entityCache.GetEntityAsync<AlarmEntity>(alarmId, true);

                    if (alarm != null)
                    {
                        await transaction.QueueAsync(alarm.GetAttachedEntitiesAsync(new QueryFilter("Id")),
                            members =>
                            {
                                attachedEntities[alarmId].AddRange(members.Select(item => item.Id).ToList());
                                return Task.CompletedTask;
                            });
                    }
                }

                await transaction.ExecuteAsync();
            }

            return attachedEntities;
        }

        private async Task<Dictionary<Guid, string>> GetAlarmsColorsAsync(List<Lantedor.Sdk.Rest.Client.Client.Interfaces.IAlarmInstance> alarmInstances)
        {
            var alarmsColors = new Dictionary<Guid, string>();
            // Distinct makes repeated instances of one alarm request it once. An alarm the cache
            // does not return gets no color entry.
            var alarmGuids = alarmInstances.Select(instance => instance.Guid).Distinct();
            var alarmEntities = await _entityCache.GetEntitiesAsync<AlarmEntity>(alarmGuids);

            alarmEntities.ForEach((alarmEntity) => alarmsColors.Add(alarmEntity.Id, alarmEntity.Color));

            return alarmsColors;
        }

        /// <summary>
        /// The user's related-alarm relation is watched once per cache lifetime, and a change
        /// reruns the full refresh. Each AlarmEntity then gets distribution-mode and recipient
        /// watches once, with no callbacks of their own.
        /// </summary>
        private async Task RegisterDetectionChanges(UserEntity user, List<IAlarmEntity> relatedAlarms)
        {
            // Register user's alarms changes only once
            if (_detectionRegistrationDone.Add(user.Id))
            {
                await _entityCache.DetectRelationChangeAsync(() => user.GetRelatedAlarmsAsync(new QueryFilter("*")),
                                                            null,
                                                            async (entity, relatedEntity) =>
                                                            {
                                                                try
                                                                {
                                                                    await RefreshFullAlarmsListAsync();
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    Application.Current.Trace("Warning", "Unable to refresh alarms in alarm service", ex);
                                                                }
                                                            });
            }

            foreach (var alarm in relatedAlarms)
            {
                // Only AlarmEntity instances can be watched; other IAlarmEntity implementations
                // are skipped.
                if (!(alarm is AlarmEntity alarmEntity))
                    continue;

                // Register changes only once
                if (!_detectionRegistrationDone.Add(alarmEntity.Id))
                    continue;

                //Distribution mode change
                await _entityCache.DetectFieldChangeAsync(() => alarmEntity.DistributionMode, null);
                // Recipients change
                await _entityCache.DetectRelationChangeAsync(() => alarmEntity.GetRecipientAsync(_workspaceSecurityCenterClient.IdentityClaims.UserId, true),
                                                             null, null);
            }
        }

        /// <summary>
        /// Registers seven alarm event types. AlarmConditionCleared and AlarmContextChanged fall to
        /// the default case in OnSecurityCenterEventReceived.
        /// </summary>
        private async Task RegisterDefaultFilterAsync()
        {
            // Register default filter
            var filter = new EventFilter();
            filter.EventTypes.Add("AlarmAcknowledged");
            filter.EventTypes.Add("AlarmAcknowledgedAlternate");
            filter.EventTypes.Add("AlarmConditionCleared");
            filter.EventTypes.Add("AlarmContextChanged");
            filter.EventTypes.Add("AlarmTriggered");
            filter.EventTypes.Add("AlarmForciblyAcked");
            filter.EventTypes.Add("AlarmInvestigating");

            // The returned id is kept so Dispose can remove this filter.
            _registeredEventFilter = await _workspaceSecurityCenterClient.AddFilter(filter);
        }

        #endregion Private methods

        #region Private event handlers

        /// <summary>
        /// Every connection reruns the full initialization on a thread-pool task, replacing the
        /// cache and reloading alarms.
        /// </summary>
        private void OnWorkspaceSecurityCenterClientConnected(object source, ConnectedEventArgs e)
        {
            Task.Run(InitAsync);
        }

        /// <summary>
        /// Publishes the top alarm color for each requested entity that has a non-empty list;
        /// entities without alarms get no payload. Returns early when the StateUiUpdateEvent is
        /// unavailable or no ids were requested.
        /// </summary>
        private void OnEntityStateColorRequestEventReceived(EntityStateUIRequestData requestData)
        {
            var eventAggregator = _eventAggregator.GetEvent<StateUiUpdateEvent>();

            if (eventAggregator == null || !requestData.EntitiesId.Any()) return;

            lock (_activeAlarms)
            {
                foreach (var guid in requestData.EntitiesId)
                {
                    if (_activeAlarms.TryGetValue(guid, out var alarms))
                    {
                        var topAlarmInstance = alarms.FirstOrDefault();
                        // Empty lists can remain after acknowledgments, so an entry may exist
                        // without an instance.
                        if (topAlarmInstance == null) continue;

                        eventAggregator.Publish(new EntityStateUiPayload(guid, new AlarmStateUIData(topAlarmInstance.Color.ToColor())));
                    }
                }
            }
        }

        /// <summary>
        /// Receives any indexed entity id, not only alarm ids. The color is null when an entity's
        /// list has become empty.
        /// </summary>
        private void PublishAlarmColor(Guid alarmId, string color)
        {
            (_eventAggregator?.GetEvent<StateUiUpdateEvent>())?.Publish(new EntityStateUiPayload(alarmId, new AlarmStateUIData(color.ToColor())));
        }

        /// <summary>
        /// The casts rely on each event's EventType string matching its runtime class.
        /// </summary>
        private void OnSecurityCenterEventReceived(EventReceivedEventData data)
        {
            foreach (var item in data.Events)
            {
                switch (item.EventType)
                {
                    case "AlarmTriggered":
                        ProcessAlarmTriggered((AlarmTriggeredEvent)item);
                        break;

                    case "AlarmInvestigating":
                        ProcessAlarmInvestigating((AlarmInvestigatingEvent)item);
                        break;

                    case "AlarmAcknowledged":
                    case "AlarmAcknowledgedAlternate":
                    case "AlarmForciblyAcked":
                        ProcessAlarmAcknowledged((AlarmAcknowledgedEvent)item);
                        break;

                    default:
                        // Inside the switch, continue and break both go on to the next event.
                        continue;
                }
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Removes the registered filter, unsubscribes from Connected and disposes the cache. The
        /// aggregator subscriptions made in the constructor are left in place.
        /// </summary>
        void Dispose(bool isDisposing)
        {
            if (_workspaceSecurityCenterClient != null)
            {
                if (_registeredEventFilter != Guid.Empty)
                {
                    _workspaceSecurityCenterClient.RemoveFilter(_registeredEventFilter);
                    _registeredEventFilter = Guid.Empty;
                }

                _workspaceSecurityCenterClient.Connected -= OnWorkspaceSecurityCenterClientConnected;
            }

            _entityCache?.Dispose();
            _entityCache = null;
        }

        /// <summary>
        /// Exceptions from cleanup are written to the console instead of propagating, and
        /// GC.SuppressFinalize runs in either case.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Dispose(true);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            GC.SuppressFinalize(this);
        }
        #endregion IDisposable implementation
    }
}
