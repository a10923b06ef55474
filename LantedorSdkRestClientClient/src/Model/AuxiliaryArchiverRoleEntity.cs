using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    public class AuxiliaryArchiverRoleEntity : RoleEntity, IAuxiliaryArchiverRoleEntity
    {
        /// <summary>
        /// Bandwidth limit for an archive backup, in bits per second. The value -1 means there is no limit on the bandwidth used by an archive backup.
        /// </summary>
        /// <value>The maximum bandwidth for an archive backup.</value>
        [Field("ArchiveBackupMaxBandwidth")]
        public int ArchiveBackupMaxBandwidth
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enable limit on archive file size.
        /// </summary>
        /// <value>The archive file size enabled state.</value>
        [Field("ArchiveFileSizeEnabled")]
        public bool ArchiveFileSizeEnabled
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Number of seconds an archive can be missing a backup before an alarm is triggered.
        /// </summary>
        /// <value>The backup retention period.</value>
        [Field("BackupRetentionPeriod")]
        public int BackupRetentionPeriod
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Number of seconds of video recording when the operator starts a manual recording. Must be at least the preeventrecordingtime.
        /// </summary>
        /// <value>The default manual recording time.</value>
        [Field("DefaultManualRecordingTime")]
        public uint DefaultManualRecordingTime
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enable deletion of the oldest archive files on disk full.
        /// </summary>
        /// <value>The delete old files on disk full state.</value>
        [Field("DeleteOldFilesOnDiskFull")]
        public bool DeleteOldFilesOnDiskFull
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Disk load warning limit, expressed as a percentage of the global load limit.
        /// </summary>
        /// <value>The disk load warning limit.</value>
        [Field("DiskLoadWarningLimit")]
        public ushort DiskLoadWarningLimit
        {
            get { return GetField<ushort>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enable audio recording for this archiver.
        /// </summary>
        /// <value>The enable audio recording state.</value>
        [Field("EnableAudioRecording")]
        public bool EnableAudioRecording
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enable automatic archive cleanup.
        /// </summary>
        /// <value>The enable automatic cleanup state.</value>
        [Field("EnableAutomaticCleanup")]
        public bool EnableAutomaticCleanup
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enable metadata recording.
        /// </summary>
        /// <value>The enable metadata recording state.</value>
        [Field("EnableMetadataRecording")]
        public bool EnableMetadataRecording
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Accept thumbnail requests for the cameras.
        /// </summary>
        /// <value>The enable thumbnails requests state.</value>
        [Field("EnableThumbnailsRequests")]
        public bool EnableThumbnailsRequests
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Enables inserting information on the video frames on playback, such as the date and time, the camera logo, and the camera name.
        /// </summary>
        /// <value>The video watermarking state.</value>
        [Field("IsVideoWatermarking")]
        public bool IsVideoWatermarking
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Length, in seconds, of video recordings that exceed the maximum video size inside an archive. A value of zero means unlimited size.
        /// </summary>
        /// <value>The maximum length of the video.</value>
        [Field("MaximumVideoLength")]
        public int MaximumVideoLength
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Maximum size, in megabytes, of video recordings inside an archive.
        /// </summary>
        /// <value>The maximum video size.</value>
        [Field("MaximumVideoSize")]
        public int MaximumVideoSize
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Number of seconds of video recording after an event ends.
        /// </summary>
        /// <value>The post event recording time.</value>
        [Field("PostEventRecordingTime")]
        public uint PostEventRecordingTime
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// Number of seconds of pre-roll, that is, the number of seconds before the actual event that are recorded and inserted before the actual video recording.
        /// </summary>
        /// <value>The pre event recording time.</value>
        [Field("PreEventRecordingTime")]
        public uint PreEventRecordingTime
        {
            get { return GetField<uint>(); }
            set { SetField(value); }
        }

        /// <summary>
        /// The protected video file threshold, expressed as a percentage of the archive size. The archiver warns the user when the size of the protected video files exceeds this limit.
        /// </summary>
        /// <value>The protected video threshold.</value>
        [Field("ProtectedVideoThreshold")]
        public int ProtectedVideoThreshold
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        public AuxiliaryArchiverRoleEntity()
        { }
        /// <summary>
        /// Builds this role from an existing entity through the base constructor, so its fields
        /// come from source.
        /// </summary>
        public AuxiliaryArchiverRoleEntity(IEntity source) : base(source)
        { }

        public Task<IFieldObject> GetArchiverStatsAsync()
        {
            // Stats are read as a single field object from the "ArchiverStats" relation, not as a
            // collection.
            return GetDataRelationAsync<FieldObject, IFieldObject>("ArchiverStats", false);
        }

        public Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null)
        {
            // Cameras come back as entities resolved from the "Id" values in the "Cameras"
            // relation. A null query applies no filter and returns the whole relation.
            return GetGuidRelationAsync("Cameras", "Id", false, query);
        }

        public Task<ObservableCollection<IAuxRecordingMode>> GetRecordingModesAsync()
        {
            // Recording modes are loaded as field objects keyed by "Id", each wrapped as an
            // AuxRecordingMode. The two true flags differ from the false used for stats and
            // cameras, so copying this call onto another relation changes how it is fetched.
            return GetFieldObjectRelationAsync<AuxRecordingMode, IAuxRecordingMode>("RecordingModes", "Id", true, true);
        }

        /// <summary>
        /// One recording mode of the archiver. A mode names its schedule only when it runs on a
        /// schedule, so ScheduleId may be null or empty for other modes.
        /// </summary>
        public class AuxRecordingMode : FieldObject, IAuxRecordingMode
        {
            /// <summary>
            /// Recording mode enumeration.
            /// </summary>
            /// <value>The identifier.</value>
            [Field("Id")]
            public int Id
            {
                get { return GetField<int>(); }
                set { SetField(value); }
            }

            /// <summary>
            /// Recording mode string.
            /// </summary>
            /// <value>The mode.</value>
            [Field("Mode")]
            public string Mode
            {
                get { return GetField(); }
                set { SetField(value); }
            }

            /// <summary>
            /// If recording mode is ON_SCHEDULE then this field must contain the schedule GUID.
            /// </summary>
            /// <value>The schedule identifier.</value>
            [Field("ScheduleId")]
            public System.Guid? ScheduleId
            {
                get { return GetField<System.Guid?>(); }
                set { SetField(value); }
            }
            /// <summary>
            /// Puts every field into a known default so a fresh mode has all three keys set. Base
            /// fields are initialized first, then these. Id becomes 0, Mode becomes "" and
            /// ScheduleId becomes Guid.Empty rather than null, so a caller testing for a missing
            /// schedule has to check for Guid.Empty as well as null.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();
                SetField("Id", 0);
                SetField("Mode", "");
                SetField("ScheduleId", System.Guid.Empty);
            }
        }
    }
}
