/*
 * Holds active alarm instances, with IsLoaded and Loaded, Triggered and Acknowledged events.
 * Alarms can be looked up by instance id or by entity, and relevant entities resolved at a time.
 * It also fetches alarms related to the current user and queries by alarm ids, optionally active
 * only. The service is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IAlarmService : IDisposable
    {
        IList<IAlarmInstance> ActiveAlarms { get; }
        bool IsLoaded { get; }
        int MaxResultShown { get; }

        event EventHandler<AcknowledgedEventArgs> Acknowledged;
        event EventHandler<LoadedEventArgs> Loaded;
        event EventHandler<TriggeredEventArgs> Triggered;

        IAlarmInstance Get(int instanceId);
        IList<IAlarmInstance> GetEntityActiveAlarms(Entity entity);
        IList<IAlarmInstance> GetEntityActiveAlarms(Guid entityId);
        /// <summary>
        /// seekTime is optional here but required in the AlarmEntity overload.
        /// </summary>
        Task<List<object>> GetRelevantEntities(IAlarmInstance alarmInstance, DateTime? seekTime = null);
        Task<List<object>> GetRelevantEntities(AlarmEntity alarmEntity, DateTime seekTime);
        Task<IAlarmInstance> GetAlarmInstance(int alarmInstanceId);

        Task<List<IAlarmEntity>> GetCurrentUserRelatedAlarms();

        Task<List<IAlarmInstance>> QueryAlarmsAsync(List<Guid> alarmIds, bool activeOnly);
    }
}
