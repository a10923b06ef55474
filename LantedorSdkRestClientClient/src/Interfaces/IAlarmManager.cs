using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAlarmManager
    /// </summary>
    public interface IAlarmManager : IEntityManager
    {
        /// <summary>
        /// Forces the acknowledgement of the alarm asynchronous.
        /// </summary>
        /// <param name="alarmId">The alarm unique identifier.</param>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> ForceAckAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = null);

        /// <summary>
        /// Investigates the alarm asynchronous.
        /// </summary>
        /// <param name="alarmId">The alarm unique identifier.</param>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> InvestigateAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = null);

        /// <summary>
        /// Forwards the alarm asynchronous.
        /// </summary>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="recipients">The recipients.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> ForwardAlarmAsync(int instanceId, IList<Guid> recipients, CancellationToken? token = null);

        /// <summary>
        /// Edits the alarm context asynchronous.
        /// </summary>
        /// <param name="alarmId">The alarm unique identifier.</param>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="context">The context.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> EditAlarmContextAsync(Guid alarmId, int instanceId, string context, CancellationToken? token = null);

        /// <summary>
        /// Nacks the alarm asynchronous.
        /// </summary>
        /// <param name="alarmId">The alarm unique identifier.</param>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> NackAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = null);

        /// <summary>
        /// Acks the alarm asynchronous.
        /// </summary>
        /// <param name="alarmId">The alarm unique identifier.</param>
        /// <param name="instanceId">The instance unique identifier.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> AckAlarmAsync(Guid alarmId, int instanceId, CancellationToken? token = null);

        /// <summary>
        /// Forces the acknowledge all alarms asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> ForceAckAllAlarmsAsync(CancellationToken? token = null);
    }
}
