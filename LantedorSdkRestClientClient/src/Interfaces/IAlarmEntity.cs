using Lantedor.Sdk.Rest.Client.Attributes;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// IAlarmEntity
    /// </summary>
    public interface IAlarmEntity : IEntity, IRestObject, Lantedor.Sdk.Rest.Client.Helpers.IFieldObject
    {
        /// <summary>
        /// Gets or sets the alarm recording time.
        /// </summary>
        [Field("AlarmRecordingTime")]
        [FieldValidFlags(2)]
        int AlarmRecordingTime
        {
            // AlarmRecordingTime is an int, while the other durations on this interface are shorts
            // with a maximum of 32767.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the alarm video mode.
        /// </summary>
        [Field("AlarmVideoMode")]
        [FieldValidFlags(2)]
        string AlarmVideoMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the audio file.
        /// </summary>
        [Field("AudioFile")]
        [FieldValidFlags(2)]
        Guid AudioFile
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the automatic ack after.
        /// </summary>
        [Field("AutoAckAfter")]
        [FieldValidFlags(2)]
        short AutoAckAfter
        {
            // AutoAckAfter is a short, so values above 32767 cannot be stored.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IAlarmEntity" /> can be investigated.
        /// </summary>
        [Field("CanBeInvestigated")]
        [FieldValidFlags(2)]
        bool CanBeInvestigated
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        [Field("Color")]
        [FieldValidFlags(2)]
        string Color
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [create incident].
        /// </summary>
        [Field("CreateIncident")]
        [FieldValidFlags(2)]
        bool CreateIncident
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the distribution mode.
        /// </summary>
        [Field("DistributionMode")]
        [FieldValidFlags(2)]
        string DistributionMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the dwell time.
        /// </summary>
        [Field("DwellTime")]
        [FieldValidFlags(2)]
        short DwellTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable procedure].
        /// </summary>
        [Field("EnableProcedure")]
        [FieldValidFlags(2)]
        bool EnableProcedure
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the playback pre trigger time.
        /// </summary>
        [Field("PlaybackPreTriggerTime")]
        [FieldValidFlags(2)]
        short PlaybackPreTriggerTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the preview default position.
        /// </summary>
        [Field("PreviewDefaultPosition")]
        [FieldValidFlags(2)]
        string PreviewDefaultPosition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the preview source video mode.
        /// </summary>
        [Field("PreviewSourceVideoMode")]
        [FieldValidFlags(2)]
        string PreviewSourceVideoMode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        [Field("Priority")]
        [FieldValidFlags(2)]
        byte Priority
        {
            // Priority is a byte here (0 to 255), while IAlarmEvent and IAlarmInstance use int for
            // priority.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the procedure.
        /// </summary>
        [Field("Procedure")]
        [FieldValidFlags(2)]
        string Procedure
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the protect video period.
        /// </summary>
        [Field("ProtectVideoPeriod")]
        [FieldValidFlags(2)]
        int ProtectVideoPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the rearm threshold.
        /// </summary>
        [Field("RearmThreshold")]
        [FieldValidFlags(2)]
        short RearmThreshold
        {
            // RearmThreshold is a short, like DwellTime and PlaybackPreTriggerTime.
            get;
            set;
        }

        /// <summary>
        /// Gets the attached entities asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        [FieldValidFlags(2)]
        Task<ObservableCollection<IEntity>> GetAttachedEntitiesAsync(IQueryFilter query = null);

        /// <summary>
        /// Forces the ack asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;IRestResponse&gt;</returns>
        Task<IRestResponse> ForceAckAsync(CancellationToken? token = null);

        /// <summary>
        /// Gets the recipients asynchronous.
        /// </summary>
        /// <returns>Task&lt;ObservableCollection&lt;IRecipient&gt;&gt;</returns>
        [FieldValidFlags(4)]
        Task<ObservableCollection<IRecipient>> GetRecipientsAsync();

        /// <summary>
        /// Gets the schedules asynchronous.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Task&lt;ObservableCollection&lt;IEntity&gt;&gt;</returns>
        [FieldValidFlags(128)]
        Task<ObservableCollection<IEntity>> GetSchedulesAsync(IQueryFilter query = null);

        /// <summary>
        /// Triggers the asynchronous.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task&lt;System.Int32&gt;</returns>
        Task<int> TriggerAsync(ITriggerInfo value = null, CancellationToken? token = null);
    }
}
