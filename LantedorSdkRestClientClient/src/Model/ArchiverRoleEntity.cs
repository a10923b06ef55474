/*
 * Models an archiver role as a field-backed entity. Each property reads and writes a named field
 * through the inherited GetField and SetField calls, and is tagged with a Field attribute carrying
 * that same name. Related data is loaded on request by async methods. They pass a relation name
 * and a key field to inherited relation helpers, and return observable collections or, for NTP
 * settings and video quality presets, a single object. Nested field-object types describe the
 * shapes those relations return, and each one defines InitializeAllFields to give its fields
 * starting values.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Extends RoleEntity, so the field storage and the relation helpers used below come from the
    /// base chain; GetAgentsAsync overrides one of its members.
    /// </summary>
    public class ArchiverRoleEntity : RoleEntity, IArchiverRoleEntity
    {
        [Field("ArchiveBackupMaxBandwidth")]
        public int ArchiveBackupMaxBandwidth { get { return GetField<int>(); } set { SetField(value); } }

        [Field("ArchiveFileSizeEnabled")]
        public bool ArchiveFileSizeEnabled { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("ArchivingLoadThreshold")]
        public int ArchivingLoadThreshold { get { return GetField<int>(); } set { SetField(value); } }

        [Field("AudioRecording")]
        public bool AudioRecording { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("AutodiscoverArea")]
        public Guid AutodiscoverArea { get { return GetField<Guid>(); } set { SetField(value); } }

        [Field("BackupRetentionPeriod")]
        public int BackupRetentionPeriod { get { return GetField<int>(); } set { SetField(value); } }

        /// <summary>
        /// Declared unsigned, as are the pre-event and post-event recording times, so a negative
        /// duration cannot be assigned to any of them.
        /// </summary>
        [Field("DefaultManualRecordingTime")]
        public uint DefaultManualRecordingTime { get { return GetField<uint>(); } set { SetField(value); } }

        [Field("DeleteOldFilesOnDiskFull")]
        public bool DeleteOldFilesOnDiskFull { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EnableArchiveConsolidation")]
        public bool EnableArchiveConsolidation { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EnableAutomaticCleanup")]
        public bool EnableAutomaticCleanup { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EnableCloudArchives")]
        public bool EnableCloudArchives { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EnableEdgePlaybackRequests")]
        public bool EnableEdgePlaybackRequests { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EnableThumbnailsRequests")]
        public bool EnableThumbnailsRequests { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EncryptionEnabled")]
        public bool EncryptionEnabled { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("EncryptionType")]
        public string EncryptionType { get { return GetField(); } set { SetField(value); } }

        [Field("IsVideoWatermarking")]
        public bool IsVideoWatermarking { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("MaximumSimultaneousDownload")]
        public int MaximumSimultaneousDownload { get { return GetField<int>(); } set { SetField(value); } }

        [Field("MaximumVideoLenght")]
        public int MaximumVideoLenght { get { return GetField<int>(); } set { SetField(value); } }

        [Field("MaximumVideoSize")]
        public int MaximumVideoSize { get { return GetField<int>(); } set { SetField(value); } }

        [Field("MetadataRecording")]
        public bool MetadataRecording { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("PostEventRecordingTime")]
        public uint PostEventRecordingTime { get { return GetField<uint>(); } set { SetField(value); } }

        [Field("PreEventRecordingTime")]
        public uint PreEventRecordingTime { get { return GetField<uint>(); } set { SetField(value); } }

        /// <summary>
        /// Has only a getter, so callers can read the primary archiver id, but this class gives
        /// them no way to assign it.
        /// </summary>
        [Field("PrimaryArchiverId")]
        public string PrimaryArchiverId { get { return GetField(); } }

        [Field("ProtectedVideoThreshold")]
        public int ProtectedVideoThreshold { get { return GetField<int>(); } set { SetField(value); } }

        [Field("RedundantArchiving")]
        public bool RedundantArchiving { get { return GetField<bool>(); } set { SetField(value); } }

        [Field("TelnetEnabled")]
        public bool TelnetEnabled { get { return GetField<bool>(); } set { SetField(value); } }


        [Field("TelnetPassword")]
        public string TelnetPassword { get { return GetField(); ; } set { SetField(value); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiverRoleEntity"/> class.
        /// </summary>
        public ArchiverRoleEntity()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiverRoleEntity"/> class.
        /// </summary>
        public ArchiverRoleEntity(IEntity source) : base(source)
        {
        }

        /// <summary>
        /// Loads advanced settings as field objects keyed by Id. The two trailing flags are false
        /// and true, the same pair used for extensions and recording modes.
        /// </summary>
        public async Task<ObservableCollection<IAdvanceSetting>> GetAdvancedSettingsAsync()
        {
            return await GetFieldObjectRelationAsync<AdvanceSetting, IAdvanceSetting>("AdvancedSettings", "Id", false, true);
        }


        /// <summary>
        /// Overrides the base agents lookup to read the Agents relation of Guid references keyed by
        /// Id, with the third argument false. The cameras and video units lookups pass true in that
        /// position instead. The optional query is forwarded unchanged, null included.
        /// </summary>
        public override async Task<ObservableCollection<IEntity>> GetAgentsAsync(IQueryFilter query = null)
        {
            return await GetGuidRelationAsync("Agents", "Id", false, query);
        }
        /// <summary>
        /// Shares its shape with GetVideoUnitsAsync and differs only in the relation name, so a
        /// change to one usually applies to both.
        /// </summary>
        public async Task<ObservableCollection<IEntity>> GetCamerasAsync(IQueryFilter query = null)
        {
            return await GetGuidRelationAsync("Cameras", "Id", true, query);
        }

        /// <summary>
        /// Reuses CameraEntity's nested EncryptionCertificate type as the element type. It is the
        /// only field-object relation in this class whose last flag is false.
        /// </summary>
        public async Task<ObservableCollection<IEncryptionCertificate>> GetEncryptionCertificatesAsync()
        {
            return await GetFieldObjectRelationAsync<CameraEntity.EncryptionCertificate, IEncryptionCertificate>("EncryptionCertificates", "Id", false, false);
        }

        public async Task<ObservableCollection<IExtension>> GetExtensionsAsync()
        {
            return await GetFieldObjectRelationAsync<Extension, IExtension>("Extensions", "Id", false, true);
        }

        /// <summary>
        /// Unlike the collection lookups, NTP settings come back as a single object through
        /// GetDataRelationAsync, and no key field is passed.
        /// </summary>
        public async Task<INTPSetting> GetNTPSettingsAsync()
        {
            return await GetDataRelationAsync<NTPSetting, INTPSetting>("NTPSettings", true);
        }

        public async Task<ObservableCollection<IRecordingMode>> GetRecordingModesAsync()
        {
            // Borrows CameraEntity's nested RecordingMode type, so the role-level and camera-level
            // recording modes share one element type.
            return await GetFieldObjectRelationAsync<CameraEntity.RecordingMode, IRecordingMode>("RecordingModes", "Id", false, true);
        }

        /// <summary>
        /// Despite the plural name, this returns a single preset object rather than a collection.
        /// </summary>
        public async Task<IVideoQualityPreset> GetVideoQualityPresetsAsync()
        {
            return await GetDataRelationAsync<VideoQualityPreset, IVideoQualityPreset>("VideoQualityPresets", true);
        }

        public async Task<ObservableCollection<IEntity>> GetVideoUnitsAsync(IQueryFilter query = null)
        {
            return await GetGuidRelationAsync("VideoUnits", "Id", true, query);
        }

        /// <summary>
        /// Field object holding a frame rate and a resolution string, returned as one object by
        /// GetVideoQualityPresetsAsync.
        /// </summary>
        public class VideoQualityPreset : FieldObject, IVideoQualityPreset
        {
            [Field("FrameRate")]
            public int FrameRate { get { return GetField<int>(); } set { SetField(value); } }

            [Field("Resolution")]
            public string Resolution { get { return GetField(); } set { SetField(value); } }

            /// <summary>
            /// Sets FrameRate to 0 and Resolution to an empty string, using the same names the
            /// Field attributes on the properties declare.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("FrameRate", 0);
                SetField("Resolution", "");
            }
        }

        public class NTPSetting : FieldObject, INTPSetting
        {

            /// <summary>
            /// PollTimeout and Port are nullable, so a read can return null, although
            /// InitializeAllFields starts both of them at 0 rather than null.
            /// </summary>
            [Field("PollTimeout")]
            public int? PollTimeout { get { return GetField<int?>(); } set { SetField(value); } }

            [Field("Port")]
            public int? Port { get { return GetField<int?>(); } set { SetField(value); } }

            [Field("Server")]
            public string Server { get { return GetField(); } set { SetField(value); } }

            public override void InitializeAllFields()
            {
                SetField("PollTimeout", 0);
                SetField("Port", 0);
                SetField("Server", "");
            }
        }

        /// <summary>
        /// Derives from FieldObjectWithRelations rather than FieldObject, which gives an extension
        /// its own relation helper for loading its nested advanced settings.
        /// </summary>
        public class Extension : FieldObjectWithRelations, IExtension
        {

            [Field("Id")]
            public Guid Id { get { return GetField<Guid>(); } set { SetField(value); } }
            [Field("ExtensionType")]
            public Guid ExtensionType { get { return GetField<Guid>(); } set { SetField(value); } }


            [Field("RefuseBasicAuthentication")]
            public bool RefuseBasicAuthentication { get { return GetField<bool>(); } set { SetField(value); } }

            public async Task<ObservableCollection<IAdvanceSetting>> GetAdvancedSettingsAsync()
            {
                // Builds the relation path from this extension's own Id, so Id must already hold
                // the intended value. For example, an extension whose Id is g reads
                // Extensions/g/AdvancedSettings. Unlike the role-level lookup, these settings are
                // keyed by Name rather than Id.
                return await GetFieldObjectRelationAsync<AdvanceSetting, IAdvanceSetting>($"Extensions/{Id}/AdvancedSettings", "Name", false, true);
            }

            /// <summary>
            /// Starts both Guid fields at Guid.Empty and the authentication flag at false. An
            /// extension loaded this way has no usable Id until one is set.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", Guid.Empty);
                SetField("ExtensionType", Guid.Empty);
                SetField("RefuseBasicAuthentication", false);
            }
        }

        /// <summary>
        /// Name and value pair used as the element type by both the role-level lookup and the
        /// per-extension advanced settings lookup.
        /// </summary>
        public class AdvanceSetting : FieldObject, IAdvanceSetting
        {
            [Field("Name")]
            public string Name { get { return GetField(); } set { SetField(value); } }

            [Field("Value")]
            public string Value { get { return GetField(); } set { SetField(value); } }

            /// <summary>
            /// Starts both Name and Value as empty strings, so neither property begins as null
            /// after initialization.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Name", "");
                SetField("Value", "");
            }
        }
    }
}
