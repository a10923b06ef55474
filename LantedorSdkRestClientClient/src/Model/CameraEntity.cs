/*
 * Models a camera entity for a REST client. Typed properties read and write named fields through
 * the base GetField and SetField store. Command methods build a body and send a named POST through
 * ExecuteRequestTransactionAsync. The body is a FieldObject, a request object's JSON, or nothing,
 * and each command passes an identity transaction, so the caller gets the raw response.
 * GenerateThumbnailsAsync differs: it parses the response array into ThumbnailData items. Relation
 * getters map server records onto the nested FieldObject classes, and each of those fills its own
 * defaults in InitializeAllFields. The static GenerateThumbnailsAsync queues one single-thumbnail
 * request per camera in a client transaction, runs them together, and collects the first thumbnail
 * returned for each camera.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// The first attribute argument is the same text the parameterless constructor passes to the
    /// base. Keep the two identical if either changes, so registration and construction name the
    /// same entity type.
    /// </summary>
    [EntityType("Cameras", typeof(ICameraEntity), typeof(CameraEntity))]
    public class CameraEntity : LocatableEntity, ICameraEntity
    {
        #region Constructor

        /// <summary>
        /// Creates an empty camera by giving the base the entity type name "Cameras". No camera
        /// field is set here.
        /// </summary>
        public CameraEntity() : base("Cameras")
        {
        }

        /// <summary>
        /// Wraps an existing entity by handing it to the base constructor. This class adds no
        /// camera-specific setup on top of it.
        /// </summary>
        public CameraEntity(IEntity source) : base(source)
        {
        }

        #endregion // Constructor

        #region Fields

        /// <summary>
        /// Gets or sets a value indicating whether to record audio along with video.
        /// </summary>
        [Field("AudioRecording")]
        public bool AudioRecording
        {
            // Every property in this region has the same shape. The getter calls GetField<T> with
            // the field key, and the setter calls SetField(value, key). That puts the value first,
            // which is the reverse of the SetField(key, value) calls used for request bodies and
            // InitializeAllFields below. When adding a field, copy the order from a neighbouring
            // line of the same kind.
            get => GetField<Boolean>("AudioRecording");
            set => SetField(value, "AudioRecording");
        }

        /// <summary>
        /// Gets the GUID of the Media Stream object that provides the audio stream type requesting audio from the archiving device.
        /// </summary>
        [Field("AudioStreamIn")]
        public Guid AudioStreamIn
        {
            // There is no setter, so this class never writes AudioStreamIn. It reports whatever
            // the base field store holds under that key.
            get => GetField<Guid>("AudioStreamIn");
        }

        /// <summary>
        /// Gets the GUID of the Media Stream object that provides an audio stream type that is one-way, from server to client.
        /// </summary>
        [Field("AudioStreamOut")]
        public Guid AudioStreamOut
        {
            // Read-only in the same way as AudioStreamIn. The value is a Guid that this class
            // returns without checking it.
            get => GetField<Guid>("AudioStreamOut");
        }

        /// <summary>
        /// Gets or sets a value indicating whether this entity has automatic cleanup.
        /// </summary>
        [Field("AutomaticCleanup")]
        public bool AutomaticCleanup
        {
            // Writable bool. Assigning it only updates the local field store through SetField;
            // nothing in this class sends it to the server.
            get => GetField<Boolean>("AutomaticCleanup");
            set => SetField(value, "AutomaticCleanup");
        }

        /// <summary>
        /// Gets the camera sub type.
        /// </summary>
        [Field("CameraSubType")]
        public String CameraSubType
        {
            // Uses the non-generic GetField overload, which returns the stored value as a string,
            // with no typed conversion or parsing.
            get => GetField("CameraSubType");
        }

        /// <summary>
        /// Gets or sets the default length of manual recording in seconds.
        /// </summary>
        [Field("DefaultManualRecordingTime")]
        public UInt32 DefaultManualRecordingTime
        {
            // Typed as UInt32, so the property cannot hold a negative number of seconds.
            // RetentionPeriod below is a signed Int32 by contrast.
            get => GetField<UInt32>("DefaultManualRecordingTime");
            set => SetField(value, "DefaultManualRecordingTime");
        }

        /// <summary>
        /// Gets or sets a value indicating whether encryption is enabled.
        /// </summary>
        [Field("EncryptionEnabled")]
        public bool EncryptionEnabled
        {
            // Writable bool paired with EncryptionType. The two are stored independently, and this
            // class does not check that they agree.
            get => GetField<Boolean>("EncryptionEnabled");
            set => SetField(value, "EncryptionEnabled");
        }

        /// <summary>
        /// Gets or sets the encryption type.
        /// </summary>
        [Field("EncryptionType")]
        public String EncryptionType
        {
            // Free text with no validation here. Whatever string is assigned is stored as-is under
            // EncryptionType.
            get => GetField("EncryptionType");
            set => SetField(value, "EncryptionType");
        }

        /// <summary>
        /// Read-only text with no documentation comment. The value comes straight from the field
        /// store.
        /// </summary>
        [Field("ExternalSystemType")]
        public String ExternalSystemType
        {
            get => GetField("ExternalSystemType");
        }

        /// <summary>
        /// Read-only string. Like the other Federation members it has no setter, so it can only
        /// reflect loaded data.
        /// </summary>
        [Field("FederationStreamUsage")]
        public String FederationStreamUsage
        {
            get => GetField("FederationStreamUsage");
        }

        /// <summary>
        /// Read-only Guid, returned exactly as the field store holds it.
        /// </summary>
        [Field("FederationUserId")]
        public Guid FederationUserId
        {
            get => GetField<Guid>("FederationUserId");
        }

        /// <summary>
        /// Typed as byte, so any value read through this property lies between 0 and 255.
        /// </summary>
        [Field("FederationUserSecurityLevel")]
        public byte FederationUserSecurityLevel
        {
            get => GetField<byte>("FederationUserSecurityLevel");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is connected to a DVR.
        /// </summary>
        [Field("IsDVRInput")]
        public bool IsDVRInput
        {
            // Read-only bool. This and the other Is… flags below have getters only, so changing
            // them is not possible through this class.
            get => GetField<Boolean>("IsDVRInput");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is Edge Analytics camera.
        /// </summary>
        [Field("IsEdgeAnalyticsCamera")]
        public bool IsEdgeAnalyticsCamera
        {
            // Read-only bool flag, read with GetField<Boolean>.
            get => GetField<Boolean>("IsEdgeAnalyticsCamera");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is licensed.
        /// </summary>
        [Field("IsLicensedCamera")]
        public bool IsLicensedCamera
        {
            // Read-only bool flag with the same getter pattern as the other Is… members.
            get => GetField<Boolean>("IsLicensedCamera");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is native to Security Center.
        /// </summary>
        [Field("IsNative")]
        public bool IsNative
        {
            // Read-only bool flag. The getter reads the IsNative key.
            get => GetField<Boolean>("IsNative");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is connected to a plugin role.
        /// </summary>
        [Field("IsPluginCamera")]
        public bool IsPluginCamera
        {
            // Read-only bool flag.
            get => GetField<Boolean>("IsPluginCamera");
        }

        /// <summary>
        /// Gets a value indicating whether the camera is privacy-protected and needs a CIE.
        /// </summary>
        [Field("IsPrivacyProtected")]
        public bool IsPrivacyProtected
        {
            // Read-only bool flag.
            get => GetField<Boolean>("IsPrivacyProtected");
        }

        /// <summary>
        /// Tagged with FieldValidFlags(1024), the same value carried by LockingUserId, LockState,
        /// PtzLockStateTimeUp, RecordingState and SignalState. Keep new members of that group
        /// consistent with it.
        /// </summary>
        [Field("LockingUserAppId")]
        [FieldValidFlags(1024)]
        public Guid LockingUserAppId
        {
            get => GetField<Guid>("LockingUserAppId");
        }

        /// <summary>
        /// Read-only Guid, tagged with the same FieldValidFlags value as LockingUserAppId.
        /// </summary>
        [Field("LockingUserId")]
        [FieldValidFlags(1024)]
        public Guid LockingUserId
        {
            get => GetField<Guid>("LockingUserId");
        }

        /// <summary>
        /// Read through GetField&lt;object&gt;, so no conversion is applied and callers must cast
        /// or inspect the returned value themselves.
        /// </summary>
        [Field("LockingUserInfo")]
        public object LockingUserInfo
        {
            get => GetField<object>("LockingUserInfo");
        }

        /// <summary>
        /// Gets or sets the PTZ lock state.
        /// </summary>
        [Field("LockState")]
        [FieldValidFlags(1024)]
        public String LockState
        {
            // The only writable member among those tagged FieldValidFlags(1024). It takes and
            // stores an unvalidated string.
            get => GetField("LockState");
            set => SetField(value, "LockState");
        }

        /// <summary>
        /// Gets or sets a value indicating whether to record metadata along with video.
        /// </summary>
        [Field("MetadataRecording")]
        public bool MetadataRecording
        {
            // Writable bool, stored under the MetadataRecording key.
            get => GetField<Boolean>("MetadataRecording");
            set => SetField(value, "MetadataRecording");
        }

        /// <summary>
        /// Gets an the Omnicast camera guid.
        /// </summary>
        [Field("OmnicastCameraGuid")]
        public Guid OmnicastCameraGuid
        {
            // Read-only Guid.
            get => GetField<Guid>("OmnicastCameraGuid");
        }

        /// <summary>
        /// Gets or sets the post-event recording time in seconds.
        /// </summary>
        [Field("PostEventRecordingTime")]
        public UInt32 PostEventRecordingTime
        {
            // Unsigned seconds, like PreEventRecordingTime and DefaultManualRecordingTime, so
            // negative values cannot be represented.
            get => GetField<UInt32>("PostEventRecordingTime");
            set => SetField(value, "PostEventRecordingTime");
        }

        /// <summary>
        /// Gets or sets the pre-event recording time in seconds.
        /// </summary>
        [Field("PreEventRecordingTime")]
        public UInt32 PreEventRecordingTime
        {
            // Unsigned seconds. It is stored independently of the post-event time, with no
            // cross-check between them.
            get => GetField<UInt32>("PreEventRecordingTime");
            set => SetField(value, "PreEventRecordingTime");
        }

        /// <summary>
        /// Gets the PTZ camera address.
        /// </summary>
        [Field("PtzAddress")]
        public Int32 PtzAddress
        {
            // Signed Int32 read-only value. Nothing here limits its range.
            get => GetField<Int32>("PtzAddress");
        }

        /// <summary>
        /// Gets the PTZ capabilities.
        /// </summary>
        [Field("PtzCapabilities")]
        public String PtzCapabilities
        {
            // Raw string form of the capabilities. GetPtzCapabilitiesAsync below returns a
            // structured PtzCapabilitiesInfo from a separate relation instead.
            get => GetField("PtzCapabilities");
        }

        /// <summary>
        /// Gets the PTZ idle action.
        /// </summary>
        [Field("PtzIdleAction")]
        public String PtzIdleAction
        {
            // Read-only string returned as stored.
            get => GetField("PtzIdleAction");
        }

        /// <summary>
        /// Gets the PTZ idle action number.
        /// </summary>
        [Field("PtzIdleActionNumber")]
        public Int32 PtzIdleActionNumber
        {
            // Read-only Int32.
            get => GetField<Int32>("PtzIdleActionNumber");
        }

        /// <summary>
        /// Gets the PTZ idle delay.
        /// </summary>
        [Field("PtzIdleDelay")]
        public Int32 PtzIdleDelay
        {
            // Read-only Int32. This class applies no unit conversion.
            get => GetField<Int32>("PtzIdleDelay");
        }

        /// <summary>
        /// Gets the PTZ lock delay.
        /// </summary>
        [Field("PtzLockDelay")]
        public Int32 PtzLockDelay
        {
            // Read-only Int32.
            get => GetField<Int32>("PtzLockDelay");
        }

        /// <summary>
        /// Gets the time when PTZ control is released by the user.
        /// </summary>
        [Field("PtzLockStateTimeUp")]
        [FieldValidFlags(1024)]
        public DateTime PtzLockStateTimeUp
        {
            // Read as DateTime and tagged with FieldValidFlags(1024). GetField<DateTime> decides
            // how the stored value is converted.
            get => GetField<DateTime>("PtzLockStateTimeUp");
        }

        /// <summary>
        /// Gets the PTZ protocol.
        /// </summary>
        [Field("PtzProtocol")]
        public Int32 PtzProtocol
        {
            // Protocol exposed as an Int32. This class does not map it to names.
            get => GetField<Int32>("PtzProtocol");
        }

        /// <summary>
        /// Gets the PTZ serial port id.
        /// </summary>
        [Field("PtzSerialPortId")]
        public Guid PtzSerialPortId
        {
            // Read-only Guid.
            get => GetField<Guid>("PtzSerialPortId");
        }

        /// <summary>
        /// Gets the PTZ protocol specific configuration string.
        /// </summary>
        [Field("PtzSpecificConfig")]
        public String PtzSpecificConfig
        {
            // Read-only string returned as stored.
            get => GetField("PtzSpecificConfig");
        }

        /// <summary>
        /// Gets the recording length.
        /// </summary>
        [Field("RecordingLength")]
        public String RecordingLength
        {
            // A string rather than a number, so callers must parse it themselves if they need a
            // duration.
            get => GetField("RecordingLength");
        }

        /// <summary>
        /// Gets the recording state
        /// </summary>
        [Field("RecordingState")]
        [FieldValidFlags(1024)]
        public String RecordingState
        {
            // Read-only string tagged with FieldValidFlags(1024).
            get => GetField("RecordingState");
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use redundant archiving.
        /// </summary>
        [Field("RedundantArchiving")]
        public bool RedundantArchiving
        {
            // Writable bool.
            get => GetField<Boolean>("RedundantArchiving");
            set => SetField(value, "RedundantArchiving");
        }

        /// <summary>
        /// Gets or sets the retention period in seconds.
        /// </summary>
        [Field("RetentionPeriod")]
        public Int32 RetentionPeriod
        {
            // Signed Int32, unlike the UInt32 recording times, so the type itself allows negative
            // values.
            get => GetField<Int32>("RetentionPeriod");
            set => SetField(value, "RetentionPeriod");
        }

        /// <summary>
        /// Gets the GUID of the Camera type.
        /// </summary>
        [Field("RoleType")]
        public Guid RoleType
        {
            // Read-only Guid stored under the RoleType key.
            get => GetField<Guid>("RoleType");
        }

        /// <summary>
        /// Gets the signal state.
        /// </summary>
        [Field("SignalState")]
        [FieldValidFlags(1024)]
        public String SignalState
        {
            // Read-only string tagged with FieldValidFlags(1024).
            get => GetField("SignalState");
        }

        /// <summary>
        /// Gets or sets the stream group id.
        /// </summary>
        [Field("StreamGroupId")]
        public String StreamGroupId
        {
            // Writable, and held as a string even though its name ends in Id.
            get => GetField("StreamGroupId");
            set => SetField(value, "StreamGroupId");
        }

        /// <summary>
        /// Gets whether the camera has tailing enabled.
        /// </summary>
        [Field("Tailing")]
        public String Tailing
        {
            // Despite the "whether" wording, the value is returned as raw text and is not
            // converted to a bool.
            get => GetField("Tailing");
        }

        /// <summary>
        /// Gets guid of the thumbnail.
        /// </summary>
        [Field("ThumbnailId")]
        public Guid ThumbnailId
        {
            // Read-only Guid.
            get => GetField<Guid>("ThumbnailId");
        }

        /// <summary>
        /// Gets the GUID of the VideoUnit.
        /// </summary>
        [Field("Unit")]
        public Guid Unit
        {
            // Read-only Guid stored under the Unit key.
            get => GetField<Guid>("Unit");
        }

        /// <summary>
        /// Gets or sets a value indicating whether recording settings should be custom settings.
        /// </summary>
        [Field("UseCustomRecordingSettings")]
        public bool UseCustomRecordingSettings
        {
            // Writable bool. It is stored independently of the recording time and retention fields
            // above.
            get => GetField<Boolean>("UseCustomRecordingSettings");
            set => SetField(value, "UseCustomRecordingSettings");
        }

        /// <summary>
        /// Gets the GUID of the encoder driver device associated with this camera. If the camera is PTZ, this is the camera number.
        /// </summary>
        [Field("VideoEncoderDevice")]
        public Guid VideoEncoderDevice
        {
            // Read-only Guid.
            get => GetField<Guid>("VideoEncoderDevice");
        }

        #endregion // Fields

        #region Methods

        /// <summary>
        /// Adds a bookmarks on the video stream.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="playback">indicates whether playback is activated when adding bookmark.</param>
        /// <param name="token"></param>
        /// <returns>The rest respsonse task</returns>
        public Task<IRestResponse> AddBookmarkAsync(String description, DateTime? timestamp, bool? playback, CancellationToken? token = null)
        {
            // Identity transaction: the response is passed back unchanged, so success and failure
            // are left for the caller to inspect.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);

            // A fresh FieldObject collects only the fields set below, and its JSON becomes the
            // request body.
            var data = new FieldObject();

            // Description is always written, even when it is null. The two optional values that
            // follow are added only when supplied.
            data.SetField("Description", description);
            // When timestamp is null, no Timestamp key is written at all, so the body carries just
            // Description and possibly Playback.
            if (timestamp != null)
            {
                data.SetField("Timestamp", timestamp);
            }
            // Same rule as Timestamp: a null playback leaves the Playback key out of the body
            // instead of sending a null.
            if (playback != null)
            {
                data.SetField("Playback", playback);
            }

            // The endpoint name, POST method, serialized body, transaction and optional token are
            // all forwarded to the base helper. A null token is passed through as given.
            return ExecuteRequestTransactionAsync("AddBookmark", RestRequestHelper.HttpPostMethod, data.ToJson(), transaction, token);
        }

        /// <summary>
        /// The relation name, key field and flag are fixed, and the optional query filter is passed
        /// through unchanged. The default null query is forwarded as null.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetArchivedStreamsAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("ArchivedStreams", "Id", true, query);
        }

        /// <summary>
        /// Same call shape as GetArchivedStreamsAsync, differing only in the relation name.
        /// </summary>
        public Task<ObservableCollection<IEntity>> GetAttachedCashRegistersAsync(IQueryFilter query = null)
        {
            return GetGuidRelationAsync("AttachedCashRegisters", "Id", true, query);
        }

        /// <summary>
        /// Gets the auxilliary tasks
        /// </summary>
        public Task<ObservableCollection<IPtzInfo>> GetAuxAsync()
        {
            // Maps Aux records to PtzInfo, the same type Patterns and Presets use. Aux passes
            // true, true as the two flags while those two pass false, true, so keep each flag pair
            // as written.
            return GetFieldObjectRelationAsync<PtzInfo, IPtzInfo>("Aux", "Id", true, true);
        }

        /// <summary>
        /// Blocks access to the associated video device for a specified period of time at a block level you specify.
        /// </summary>
        /// <param name="start">The start time for video to be blocked.</param>
        /// <param name="end">The end time for video to be blocked.</param>
        /// <param name="blockingLevel">The blocking level.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> BlockAsync(DateTime start, DateTime end, int blockingLevel, CancellationToken? token = null)
        {
            // Identity transaction, as in the other command methods.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);

            // The body always carries all three values; none of them is optional here.
            var data = new FieldObject();
            data.SetField("Start", start);
            data.SetField("End", end);
            data.SetField("BlockingLevel", blockingLevel);

            // Sent as a POST named Block. UnblockAsync sends the same Start and End keys but no
            // BlockingLevel.
            return ExecuteRequestTransactionAsync("Block", RestRequestHelper.HttpPostMethod, data.ToJson(), transaction, token);
        }

        /// <summary>
        /// FieldValidFlags is applied to a method here, with the value 2. Its effect depends on the
        /// attribute's consumers.
        /// </summary>
        [FieldValidFlags(2)]
        public Task<IBlockInfo> GetBlockCameraInfoAsync()
        {
            // Fetches a single object rather than a collection, and maps it onto BlockInfo exposed
            // as IBlockInfo.
            return GetDataRelationAsync<BlockInfo, IBlockInfo>("BlockCameraInfo", false);
        }

        /// <summary>
        /// Boosts the image quality on this video device to the level prescribed in the schedule for automatic archiving.
        /// </summary>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> BoostQualityAsScheduledAsync(CancellationToken? token = null)
        {
            // Identity transaction, like the other commands.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // A null body is sent because this command needs no parameters beyond the entity
            // itself.
            return ExecuteRequestTransactionAsync("BoostQualityAsScheduled", RestRequestHelper.HttpPostMethod, null, transaction, token);
        }

        /// <summary>
        /// Sends PTZ commands to the PTZ camera or encoder. (PTZ Idle Pause)
        /// </summary>
        /// <param name="value">The PTZ command to send. If Arg1 or Arg2 values are set to 0, the PTZ value isn't changed.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> ControlPtzAsync(IControlPtz value, CancellationToken? token = null)
        {
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // The request body is whatever the supplied IControlPtz serializes to through ToJson.
            // This method adds no fields.
            return ExecuteRequestTransactionAsync("ControlPtz", RestRequestHelper.HttpPostMethod, value.ToJson(), transaction, token);
        }

        /// <summary>
        /// Donates archives to another camera. Transfers archived data from two cameras to the target camera.
        /// </summary>
        /// <param name="id">The ID of the camera to donate archives.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>The task execution.</returns>
        public Task<IRestResponse> DonateArchivesAsync(Guid id, CancellationToken? token = null)
        {
            // Identity transaction, so the caller receives the raw response.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // The body holds a single Id field set to the camera Guid passed in.
            var data = new FieldObject();
            data.SetField("Id", id);
            // Sent as a POST named DonateArchives, with the one-field body built above.
            return ExecuteRequestTransactionAsync("DonateArchives", RestRequestHelper.HttpPostMethod, data.ToJson(), transaction, token);
        }

        public Task<ObservableCollection<IEncryptionCertificate>> GetEncryptionCertificatesAsync()
        {
            // The only relation getter here that passes false for both flags.
            return GetFieldObjectRelationAsync<EncryptionCertificate, IEncryptionCertificate>("EncryptionCertificates", "Id", false, false);
        }

        public Task<ObservableCollection<IFeatureCapability>> GetFeatureCapabilitiesAsync()
        {
            // Passes true, false as flags, the same pair used by
            // GetFederationUserMultilevelInfoAsync.
            return GetFieldObjectRelationAsync<FeatureCapability, IFeatureCapability>("FeatureCapabilities", "Id", true, false);
        }

        public Task<ObservableCollection<IUserInfo>> GetFederationUserMultilevelInfoAsync()
        {
            // The relation name FederationUserInfo differs from the method name. Records are
            // mapped onto the nested UserInfo class.
            return GetFieldObjectRelationAsync<UserInfo, IUserInfo>("FederationUserInfo", "Id", true, false);
        }

        /// <summary>
        /// Get thumbnails from the camera archives
        /// </summary>
        /// <param name="value">The thumbnail generation request.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A List of Thumbnail data (byte[])</returns>
        public Task<List<IThumbnailData>> GenerateThumbnailsAsync(IThumbnailRequest value, CancellationToken? token = null)
        {
            // Unlike the other commands, this transaction parses the response into thumbnails and
            // throws for any status outside the accepted pair.
            Func<IRestResponse, Task<List<IThumbnailData>>> transaction = response =>
            {
                // Both 201 Created and 200 OK count as success; any other status goes to the else
                // branch.
                if (response.StatusCode == System.Net.HttpStatusCode.Created || response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    List<IThumbnailData> results = new List<IThumbnailData>();
                    // The response body is read as an array, and each element becomes one
                    // ThumbnailData. An empty array yields an empty list.
                    var jarray = response.GetArray();
                    // The loop variable's explicit JObject type casts each element, so an array
                    // element that is not a JSON object throws InvalidCastException.
                    foreach (JObject item in jarray)
                    {
                        ThumbnailData data = new ThumbnailData();
                        // LoadFields fills the new object from the JSON item, so Timestamp and the
                        // base64 Thumbnail text come from the server's keys.
                        data.LoadFields(item);
                        results.Add(data);
                    }

                    // The work is synchronous, so the finished list is wrapped in a completed
                    // task.
                    return Task.FromResult(results);
                }
                else
                    throw new RestResponseException(new RestResponse(response.StatusCode, false), null);
            };

            // The same base helper as the other commands, here typed to return the parsed list
            // instead of the raw response.
            return ExecuteRequestTransactionAsync("GenerateThumbnails", RestRequestHelper.HttpPostMethod, value.ToJson(), transaction, token);
        }
        /// <summary>
        /// Commands the PTZ camera or encoder to go at its home preset
        /// </summary>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> GotoHomeAsync(CancellationToken? token = null)
        {
            // Identity transaction.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // A bodiless POST named GotoHome.
            return ExecuteRequestTransactionAsync("GotoHome", RestRequestHelper.HttpPostMethod, null, transaction, token);
        }

        public Task<IFieldObject> GetHardwareConfigDataAsync()
        {
            // Returns the data as a plain FieldObject, so callers read its keys by name; no typed
            // wrapper exists for it.
            return GetDataRelationAsync<FieldObject, IFieldObject>("HardwareConfigData", false);
        }

        public Task<ObservableCollection<IEntity>> GetMetadataStreamsAsync(IQueryFilter query = null)
        {
            // Same shape as the other Guid relation getters, with the optional query forwarded.
            return GetGuidRelationAsync("MetadataStreams", "Id", true, query);
        }

        public Task<ObservableCollection<IMotionDetection>> GetMotionDetectionAsync()
        {
            // Keyed by ScheduleId instead of Id. MotionDetection.GetZonesAsync later builds its
            // path from that same ScheduleId.
            return GetFieldObjectRelationAsync<MotionDetection, IMotionDetection>("MotionDetections", "ScheduleId", false, true);
        }

        public Task<ObservableCollection<IPtzInfo>> GetPatternsAsync()
        {
            // Patterns and Presets share the PtzInfo type and the false, true flag pair.
            return GetFieldObjectRelationAsync<PtzInfo, IPtzInfo>("Patterns", "Id", false, true);
        }

        public Task<ObservableCollection<IPtzInfo>> GetPresetsAsync()
        {
            // Same mapping as GetPatternsAsync under the Presets relation. The Id values it
            // returns are ints, the type GotoPresetAsync takes.
            return GetFieldObjectRelationAsync<PtzInfo, IPtzInfo>("Presets", "Id", false, true);
        }

        /// <summary>
        /// Prevents the deletion from the archiver of video associated with a pre-defined incident.
        /// </summary>
        /// <param name="value">The incident details.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> ProtectVideoPlaybackAsync(IProtectVideo value, CancellationToken? token = null)
        {
            // Identity transaction.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // The body is the supplied IProtectVideo serialized through ToJson, for example the
            // nested ProtectVideo class.
            return ExecuteRequestTransactionAsync("ProtectVideoPlayback", RestRequestHelper.HttpPostMethod, value.ToJson(), transaction, token);
        }

        public Task<IPtzCapabilitiesInfo> GetPtzCapabilitiesAsync()
        {
            // A single-object relation, mapped onto the nested PtzCapabilitiesInfo class.
            return GetDataRelationAsync<PtzCapabilitiesInfo, IPtzCapabilitiesInfo>("PtzCapabilities", false);
        }

        public Task<ObservableCollection<IRecordingMode>> GetRecordingModesAsync()
        {
            // Keyed by Id, which RecordingMode stores as an int.
            return GetFieldObjectRelationAsync<RecordingMode, IRecordingMode>("RecordingModes", "Id", false, true);
        }

        /// <summary>
        /// Starts an associated encoder to start recording to an archiver.
        /// </summary>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> StartRecordingAsync(CancellationToken? token = null)
        {
            // Identity transaction.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // A bodiless POST. StopRecordingAsync below differs only in its endpoint name.
            return ExecuteRequestTransactionAsync("StartRecording", RestRequestHelper.HttpPostMethod, null, transaction, token);
        }

        /// <summary>
        /// Stops an associated encoder from recording to an archiver.
        /// </summary>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> StopRecordingAsync(CancellationToken? token = null)
        {
            // Identity transaction.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);
            // A bodiless POST named StopRecording.
            return ExecuteRequestTransactionAsync("StopRecording", RestRequestHelper.HttpPostMethod, null, transaction, token);
        }

        /// <summary>
        /// Tagged FieldValidFlags(0x4000), a different value from the 2 on GetBlockCameraInfoAsync.
        /// </summary>
        [FieldValidFlags(0x4000)]
        public Task<ObservableCollection<IStreamUsageInfo>> GetStreamsAsync()
        {
            // Maps Streams records onto StreamUsageInfo with both flags true.
            return GetFieldObjectRelationAsync<StreamUsageInfo, IStreamUsageInfo>("Streams", "Id", true, true);
        }

        public Task<ObservableCollection<IEntity>> GetTransferGroupsAsync(IQueryFilter query = null)
        {
            // Same Guid relation shape with the query passed through.
            return GetGuidRelationAsync("TransferGroups", "Id", true, query);
        }

        /// <summary>
        /// Unblocks access to the specified video device for a specified period of time.
        /// </summary>
        /// <param name="start">The start time for video to be unblocked.</param>
        /// <param name="end">The end time for video to be unblocked.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A Task with a response. If request is successful, response.IsSuccess = True.</returns>
        public Task<IRestResponse> UnblockAsync(DateTime start, DateTime end, CancellationToken? token = null)
        {
            // Identity transaction.
            Func<IRestResponse, Task<IRestResponse>> transaction = response => Task.FromResult(response);

            // Only Start and End are sent; there is no blocking level when unblocking.
            var data = new FieldObject();
            data.SetField("Start", start);
            data.SetField("End", end);

            // Sent as a POST named Unblock.
            return ExecuteRequestTransactionAsync("Unblock", RestRequestHelper.HttpPostMethod, data.ToJson(), transaction, token);
        }

        public Task<ObservableCollection<IVideoAttribute>> GetVideoAttributesAsync()
        {
            // Keyed by ScheduleId, like the motion detections.
            return GetFieldObjectRelationAsync<VideoAttribute, IVideoAttribute>("VideoAttributes", "ScheduleId", false, true);
        }

        /// <summary>
        /// Sends a GoToPreset command
        /// </summary>
        /// <param name="presetId"></param>
        /// <returns></returns>
        public Task<IRestResponse> GotoPresetAsync(int presetId)
        {
            // The id is placed into the path instead of a body: presetId 3 gives "Presets/3/goto".
            // This overload takes no token and passes no body or transaction.
            return ExecuteRequestTransactionAsync($"Presets/{presetId}/goto", RestRequestHelper.HttpPostMethod);
        }

        /// <summary>
        /// Sends the RunPattern command
        /// </summary>
        /// <param name="patternId"></param>
        /// <returns></returns>
        public Task<IRestResponse> RunPatternAsync(int patternId)
        {
            // Same pattern as GotoPresetAsync: patternId 2 gives "Patterns/2/run", with no body
            // and no cancellation token.
            return ExecuteRequestTransactionAsync($"Patterns/{patternId}/run", RestRequestHelper.HttpPostMethod);
        }


        /// <summary>
        /// Get thumbnails for multiple cameras
        /// </summary>
        /// <param name="client">The client to execute the requests</param>
        /// <param name="requests">The list of requests (camera, timestamp)</param>
        /// <param name="width">The width of the thumbnails</param>
        /// <param name="timeout">The time in ms before the Security Center times out. Default is 30 seconds.</param>
        /// <param name="token">Async Cancellation Token.</param>
        /// <returns>A list of thumbnail containing the camera and the associated thumbnail bytes</returns>
        public static async Task<List<ThumbnailItem>> GenerateThumbnailsAsync(SecurityCenterClient client, List<ThumbnailItem> requests, int width, int? timeout = null, CancellationToken? token = null)
        {
            // Collects one entry per camera that actually returned a thumbnail, so the result can
            // be shorter than requests.
            var result = new List<ThumbnailItem>();
            // The using block disposes the transaction after ExecuteAsync finishes, or when any
            // await inside throws.
            using (var transaction = client.CreateTransaction())
            {
                // A null requests list throws at this foreach. An empty list queues nothing, and
                // an empty result is returned after execution.
                foreach (var item in requests)
                {
                    // Obtains a CameraEntity for the request's camera id from the client, so the
                    // instance GenerateThumbnailsAsync can be called on it.
                    CameraEntity cam = client.CreateLocalEntity<CameraEntity>(item.CameraId);
                    // Each request asks for exactly one thumbnail, with the shared width and a
                    // timeout in milliseconds. A null timeout becomes 30000 and an explicit 5000
                    // stays 5000. The lambda runs on the parsed list once the queued call
                    // completes.
                    await transaction.QueueAsync(cam.GenerateThumbnailsAsync(new ThumbnailRequest { Time = item.Timestamp, Width = width, Count = 1, Timeout = timeout ?? 30000 }, token), tn =>
                    {
                        // Only the first thumbnail is kept. An empty list gives null and that
                        // camera is skipped.
                        var data = tn.FirstOrDefault();
                        if (data != null)
                        {
                            // CameraId and Timestamp are copied from the request, not from the
                            // returned data, so the entry matches what the caller asked for.
                            result.Add(new ThumbnailItem { CameraId = item.CameraId, Timestamp = item.Timestamp, Thumbnail = data.Thumbnail });
                        }
                        // The callback has no async work, so it returns an already completed task.
                        return Task.CompletedTask;
                    });
                }
                // Runs everything queued above. The awaits inside the loop only queue requests,
                // and results are collected through the callbacks.
                await transaction.ExecuteAsync(token).ConfigureAwait(false);
            }
            // Entries are in the order the callbacks appended them.
            return result;
        }

        /// <summary>
        /// Result object from a GenerateThumbnails request
        /// </summary>
        public class ThumbnailItem
        {
            /// <summary>
            /// Holds the requested camera's id, both when the item is used as a request and when it
            /// is returned as a result.
            /// </summary>
            public Guid CameraId { get; set; }

            /// <summary>
            /// Null in request items. It is filled only in result items produced by the static
            /// GenerateThumbnailsAsync.
            /// </summary>
            public byte[] Thumbnail { get; set; }

            /// <summary>
            /// The requested time, copied unchanged into the result item.
            /// </summary>
            public DateTime Timestamp { get; set; }

            /// <summary>
            /// Sets the camera id and time for a request and leaves Thumbnail null.
            /// </summary>
            public ThumbnailItem(Guid cameraId, DateTime timestamp)
            {
                CameraId = cameraId;
                Timestamp = timestamp;
            }

            /// <summary>
            /// The parameterless form supports object initializers, as used when building result
            /// items.
            /// </summary>
            public ThumbnailItem() { }
        }

        #endregion // Methods

        #region Nested Classes

        /// <summary>
        /// Image adjustments keyed by ScheduleId, returned by GetVideoAttributesAsync.
        /// </summary>
        public class VideoAttribute : FieldObject, IVideoAttribute
        {
            [Field("ScheduleId")]
            public Guid ScheduleId
            {
                get => GetField<Guid>("ScheduleId");
                set => SetField(value, "ScheduleId");
            }

            [Field("Brightness")]
            public int? Brightness
            {
                get => GetField<int?>("Brightness");
                set => SetField(value, "Brightness");
            }

            [Field("Contrast")]
            public int? Contrast
            {
                get => GetField<int?>("Contrast");
                set => SetField(value, "Contrast");
            }

            [Field("Hue")]
            public int? Hue
            {
                get => GetField<int?>("Hue");
                set => SetField(value, "Hue");
            }

            [Field("Saturation")]
            public int? Saturation
            {
                get => GetField<int?>("Saturation");
                set => SetField(value, "Saturation");
            }

            [Field("Sharpness")]
            public int? Sharpness
            {
                get => GetField<int?>("Sharpness");
                set => SetField(value, "Sharpness");
            }

            /// <summary>
            /// Runs the base initialization first, then sets zero defaults. After this the nullable
            /// getters report 0 instead of null.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();

                // The empty Guid here is a placeholder until a record's real ScheduleId is loaded.
                SetField("ScheduleId", Guid.Empty);
                SetField("Brightness", 0);
                SetField("Contrast", 0);
                SetField("Hue", 0);
                SetField("Saturation", 0);
                SetField("Sharpness", 0);
            }
        }

        /// <summary>
        /// One stream entry returned by GetStreamsAsync, pairing a Guid with a usage string.
        /// </summary>
        public class StreamUsageInfo : FieldObject, IStreamUsageInfo
        {
            [Field("Id")]
            public Guid Id
            {
                get { return GetField<Guid>("Id"); }
                set { SetField(value, "Id"); }
            }

            [Field("StreamUsage")]
            public String StreamUsage
            {
                get => GetField("StreamUsage");
                set => SetField(value, "StreamUsage");
            }

            /// <summary>
            /// Sets Id to the empty Guid and StreamUsage to an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", Guid.Empty);
                SetField("StreamUsage", "");
            }
        }

        /// <summary>
        /// One recording mode per record, carrying an int Id, a schedule Guid and a mode string.
        /// </summary>
        public class RecordingMode : FieldObject, IRecordingMode
        {
            [Field("Id")]
            public int Id
            {
                get { return GetField<int>("Id"); }
                set { SetField(value, "Id"); }
            }

            [Field("ScheduleId")]
            public Guid ScheduleId
            {
                get { return GetField<Guid>("ScheduleId"); }
                set { SetField(value, "ScheduleId"); }
            }

            [Field("Mode")]
            public String Mode
            {
                get => GetField("Mode");
                set => SetField(value, "Mode");
            }

            /// <summary>
            /// Calls the base initialization, then sets Id to 0, ScheduleId to the empty Guid and
            /// Mode to an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();

                SetField("Id", 0);
                SetField("ScheduleId", Guid.Empty);
                SetField("Mode", "");
            }
        }

        /// <summary>
        /// Structured PTZ capability data returned by GetPtzCapabilitiesAsync. Every field has a
        /// public setter, although the entity only reads it.
        /// </summary>
        public class PtzCapabilitiesInfo : FieldObject, IPtzCapabilitiesInfo
        {
            [Field("ProtocolChangeSupported")]
            public bool ProtocolChangeSupported
            {
                get => GetField<Boolean>("ProtocolChangeSupported");
                set => SetField(value, "ProtocolChangeSupported");
            }

            [Field("PtzControlEnabled")]
            public bool PtzControlEnabled
            {
                get => GetField<Boolean>("PtzControlEnabled");
                set => SetField(value, "PtzControlEnabled");
            }

            [Field("PtzNumberChangeSupported")]
            public bool PtzNumberChangeSupported
            {
                get => GetField<Boolean>("PtzNumberChangeSupported");
                set => SetField(value, "PtzNumberChangeSupported");
            }

            [Field("PtzSpeedControlSupported")]
            public bool PtzSpeedControlSupported
            {
                get => GetField<Boolean>("PtzSpeedControlSupported");
                set => SetField(value, "PtzSpeedControlSupported");
            }

            [Field("CameraLinkChangeSupported")]
            public bool CameraLinkChangeSupported
            {
                get => GetField<Boolean>("CameraLinkChangeSupported");
                set => SetField(value, "CameraLinkChangeSupported");
            }

            [Field("DeletionSupported")]
            public bool DeletionSupported
            {
                get => GetField<Boolean>("DeletionSupported");
                set => SetField(value, "DeletionSupported");
            }

            [Field("IdleDelayChangeSupported")]
            public bool IdleDelayChangeSupported
            {
                get => GetField<Boolean>("IdleDelayChangeSupported");
                set => SetField(value, "IdleDelayChangeSupported");
            }

            [Field("LockDelayChangeSupported")]
            public bool LockDelayChangeSupported
            {
                get => GetField<Boolean>("LockDelayChangeSupported");
                set => SetField(value, "LockDelayChangeSupported");
            }

            [Field("SupportedCommands")]
            public String SupportedCommands
            {
                get => GetField("SupportedCommands");
                set => SetField(value, "SupportedCommands");
            }

            [Field("SecondaryIOPortRequired")]
            public bool SecondaryIOPortRequired
            {
                get => GetField<Boolean>("SecondaryIOPortRequired");
                set => SetField(value, "SecondaryIOPortRequired");
            }

            [Field("RemoteDataRequired")]
            public bool RemoteDataRequired
            {
                get => GetField<Boolean>("RemoteDataRequired");
                set => SetField(value, "RemoteDataRequired");
            }

            [Field("NumberOfPresets")]
            public int NumberOfPresets
            {
                get => GetField<Int32>("NumberOfPresets");
                set => SetField(value, "NumberOfPresets");
            }

            /// <summary>
            /// The key is the singular NumberOfPattern. Key and property name must stay in step
            /// with the server's field.
            /// </summary>
            [Field("NumberOfPattern")]
            public int NumberOfPattern
            {
                get => GetField<Int32>("NumberOfPattern");
                set => SetField(value, "NumberOfPattern");
            }

            [Field("NumberOfPresetTours")]
            public int NumberOfPresetTours
            {
                get => GetField<Int32>("NumberOfPresetTours");
                set => SetField(value, "NumberOfPresetTours");
            }

            [Field("NumberOfAux")]
            public int NumberOfAux
            {
                get => GetField<Int32>("NumberOfAux");
                set => SetField(value, "NumberOfAux");
            }

            [Field("MinimumCameraNumber")]
            public int MinimumCameraNumber
            {
                get => GetField<Int32>("MinimumCameraNumber");
                set => SetField(value, "MinimumCameraNumber");
            }

            [Field("MaximumCameraNumber")]
            public int MaximumCameraNumber
            {
                get => GetField<Int32>("MaximumCameraNumber");
                set => SetField(value, "MaximumCameraNumber");
            }

            /// <summary>
            /// This and the three other …Base fields are plain ints, read and written without
            /// adjustment.
            /// </summary>
            [Field("PresetBase")]
            public int PresetBase
            {
                get => GetField<Int32>("PresetBase");
                set => SetField(value, "PresetBase");
            }

            [Field("PatternBase")]
            public int PatternBase
            {
                get => GetField<Int32>("PatternBase");
                set => SetField(value, "PatternBase");
            }

            [Field("AuxBase")]
            public int AuxBase
            {
                get => GetField<Int32>("AuxBase");
                set => SetField(value, "AuxBase");
            }

            [Field("PresetTourBase")]
            public int PresetTourBase
            {
                get => GetField<Int32>("PresetTourBase");
                set => SetField(value, "PresetTourBase");
            }

            [Field("ProductCode")]
            public int ProductCode
            {
                get => GetField<Int32>("ProductCode");
                set => SetField(value, "ProductCode");
            }

            /// <summary>
            /// Non-nullable double, unlike the spherical, zoom-factor, field-of-view, focal-length
            /// and unknown-space ranges that follow.
            /// </summary>
            [Field("MaximumZoomFactor")]
            public double MaximumZoomFactor
            {
                get => GetField<Double>("MaximumZoomFactor");
                set => SetField(value, "MaximumZoomFactor");
            }

            [Field("MinimumPan")]
            public double MinimumPan
            {
                get => GetField<Double>("MinimumPan");
                set => SetField(value, "MinimumPan");
            }

            [Field("MaximumPan")]
            public double MaximumPan
            {
                get => GetField<Double>("MaximumPan");
                set => SetField(value, "MaximumPan");
            }

            [Field("MinimumTilt")]
            public double MinimumTilt
            {
                get => GetField<Double>("MinimumTilt");
                set => SetField(value, "MinimumTilt");
            }

            [Field("MaximumTilt")]
            public double MaximumTilt
            {
                get => GetField<Double>("MaximumTilt");
                set => SetField(value, "MaximumTilt");
            }

            /// <summary>
            /// Nullable doubles from here to the end of the class, so callers can tell a value that
            /// is absent from loaded data from one that is present.
            /// </summary>
            [Field("SphericalSpaceMinimumPan")]
            public double? SphericalSpaceMinimumPan
            {
                get => GetField<Double?>("SphericalSpaceMinimumPan");
                set => SetField(value, "SphericalSpaceMinimumPan");
            }

            [Field("SphericalSpaceMaximumPan")]
            public double? SphericalSpaceMaximumPan
            {
                get => GetField<Double?>("SphericalSpaceMaximumPan");
                set => SetField(value, "SphericalSpaceMaximumPan");
            }

            [Field("SphericalSpaceMinimumTilt")]
            public double? SphericalSpaceMinimumTilt
            {
                get => GetField<Double?>("SphericalSpaceMinimumTilt");
                set => SetField(value, "SphericalSpaceMinimumTilt");
            }

            [Field("SphericalSpaceMaximumTilt")]
            public double? SphericalSpaceMaximumTilt
            {
                get => GetField<Double?>("SphericalSpaceMaximumTilt");
                set => SetField(value, "SphericalSpaceMaximumTilt");
            }

            [Field("SphericalSpacePanLeftDeviceLimit")]
            public double? SphericalSpacePanLeftDeviceLimit
            {
                get => GetField<Double?>("SphericalSpacePanLeftDeviceLimit");
                set => SetField(value, "SphericalSpacePanLeftDeviceLimit");
            }

            [Field("SphericalSpacePanRightDeviceLimit")]
            public double? SphericalSpacePanRightDeviceLimit
            {
                get => GetField<Double?>("SphericalSpacePanRightDeviceLimit");
                set => SetField(value, "SphericalSpacePanRightDeviceLimit");
            }

            [Field("SphericalSpaceTiltUpDeviceLimit")]
            public double? SphericalSpaceTiltUpDeviceLimit
            {
                get => GetField<Double?>("SphericalSpaceTiltUpDeviceLimit");
                set => SetField(value, "SphericalSpaceTiltUpDeviceLimit");
            }

            [Field("SphericalSpaceTiltDownDeviceLimit")]
            public double? SphericalSpaceTiltDownDeviceLimit
            {
                get => GetField<Double?>("SphericalSpaceTiltDownDeviceLimit");
                set => SetField(value, "SphericalSpaceTiltDownDeviceLimit");
            }

            [Field("ZoomFactorSpaceMinimum")]
            public double? ZoomFactorSpaceMinimum
            {
                get => GetField<Double?>("ZoomFactorSpaceMinimum");
                set => SetField(value, "ZoomFactorSpaceMinimum");
            }

            [Field("ZoomFactorSpaceMaximum")]
            public double? ZoomFactorSpaceMaximum
            {
                get => GetField<Double?>("ZoomFactorSpaceMaximum");
                set => SetField(value, "ZoomFactorSpaceMaximum");
            }

            [Field("MinimumHorizontalFieldOfView")]
            public double? MinimumHorizontalFieldOfView
            {
                get => GetField<Double?>("MinimumHorizontalFieldOfView");
                set => SetField(value, "MinimumHorizontalFieldOfView");
            }

            [Field("MaximumHorizontalFieldOfView")]
            public double? MaximumHorizontalFieldOfView
            {
                get => GetField<Double?>("MaximumHorizontalFieldOfView");
                set => SetField(value, "MaximumHorizontalFieldOfView");
            }

            [Field("MinimumVerticalFieldOfView")]
            public double? MinimumVerticalFieldOfView
            {
                get => GetField<Double?>("MinimumVerticalFieldOfView");
                set => SetField(value, "MinimumVerticalFieldOfView");
            }

            [Field("MaximumVerticalFieldOfView")]
            public double? MaximumVerticalFieldOfView
            {
                get => GetField<Double?>("MaximumVerticalFieldOfView");
                set => SetField(value, "MaximumVerticalFieldOfView");
            }

            [Field("MinimumFocalLength")]
            public double? MinimumFocalLength
            {
                get => GetField<Double?>("MinimumFocalLength");
                set => SetField(value, "MinimumFocalLength");
            }

            [Field("MaximumFocalLength")]
            public double? MaximumFocalLength
            {
                get => GetField<Double?>("MaximumFocalLength");
                set => SetField(value, "MaximumFocalLength");
            }

            [Field("UnknownSpaceMinimumPan")]
            public double? UnknownSpaceMinimumPan
            {
                get => GetField<Double?>("UnknownSpaceMinimumPan");
                set => SetField(value, "UnknownSpaceMinimumPan");
            }

            [Field("UnknownSpaceMaximumPan")]
            public double? UnknownSpaceMaximumPan
            {
                get => GetField<Double?>("UnknownSpaceMaximumPan");
                set => SetField(value, "UnknownSpaceMaximumPan");
            }

            [Field("UnknownSpaceMinimumTilt")]
            public double? UnknownSpaceMinimumTilt
            {
                get => GetField<Double?>("UnknownSpaceMinimumTilt");
                set => SetField(value, "UnknownSpaceMinimumTilt");
            }

            [Field("UnknownSpaceMaximumTilt")]
            public double? UnknownSpaceMaximumTilt
            {
                get => GetField<Double?>("UnknownSpaceMaximumTilt");
                set => SetField(value, "UnknownSpaceMaximumTilt");
            }

            [Field("UnknownSpaceMinimumZoom")]
            public double? UnknownSpaceMinimumZoom
            {
                get => GetField<Double?>("UnknownSpaceMinimumZoom");
                set => SetField(value, "UnknownSpaceMinimumZoom");
            }

            [Field("UnknownSpaceMaximumZoom")]
            public double? UnknownSpaceMaximumZoom
            {
                get => GetField<Double?>("UnknownSpaceMaximumZoom");
                set => SetField(value, "UnknownSpaceMaximumZoom");
            }

            /// <summary>
            /// Sets every field, including the nullable doubles, which get 0d rather than null.
            /// Right after initialization, HasValue is true for all of them.
            /// </summary>
            public override void InitializeAllFields()
            {
                // The boolean support flags all start as false.
                SetField("ProtocolChangeSupported", false);
                SetField("PtzControlEnabled", false);
                SetField("PtzNumberChangeSupported", false);
                SetField("PtzSpeedControlSupported", false);
                SetField("CameraLinkChangeSupported", false);
                SetField("DeletionSupported", false);
                SetField("IdleDelayChangeSupported", false);
                SetField("LockDelayChangeSupported", false);
                // SupportedCommands starts as an empty string.
                SetField("SupportedCommands", "");
                SetField("SecondaryIOPortRequired", false);
                SetField("RemoteDataRequired", false);
                // The counts and numeric bases all start at 0.
                SetField("NumberOfPresets", 0);
                SetField("NumberOfPattern", 0);
                SetField("NumberOfPresetTours", 0);
                SetField("NumberOfAux", 0);
                SetField("MinimumCameraNumber", 0);
                SetField("MaximumCameraNumber", 0);
                SetField("PresetBase", 0);
                SetField("PatternBase", 0);
                SetField("AuxBase", 0);
                SetField("PresetTourBase", 0);
                SetField("ProductCode", 0);
                // The d suffix stores these as doubles, matching the GetField<Double> and
                // GetField<Double?> reads above.
                SetField("MaximumZoomFactor", 0d);
                SetField("MinimumPan", 0d);
                SetField("MaximumPan", 0d);
                SetField("MinimumTilt", 0d);
                SetField("MaximumTilt", 0d);
                SetField("SphericalSpaceMinimumPan", 0d);
                SetField("SphericalSpaceMaximumPan", 0d);
                SetField("SphericalSpaceMinimumTilt", 0d);
                SetField("SphericalSpaceMaximumTilt", 0d);
                SetField("SphericalSpacePanLeftDeviceLimit", 0d);
                SetField("SphericalSpacePanRightDeviceLimit", 0d);
                SetField("SphericalSpaceTiltUpDeviceLimit", 0d);
                SetField("SphericalSpaceTiltDownDeviceLimit", 0d);
                SetField("ZoomFactorSpaceMinimum", 0d);
                SetField("ZoomFactorSpaceMaximum", 0d);
                SetField("MinimumHorizontalFieldOfView", 0d);
                SetField("MaximumHorizontalFieldOfView", 0d);
                SetField("MinimumVerticalFieldOfView", 0d);
                SetField("MaximumVerticalFieldOfView", 0d);
                SetField("MinimumFocalLength", 0d);
                SetField("MaximumFocalLength", 0d);
                SetField("UnknownSpaceMinimumPan", 0d);
                SetField("UnknownSpaceMaximumPan", 0d);
                SetField("UnknownSpaceMinimumTilt", 0d);
                SetField("UnknownSpaceMaximumTilt", 0d);
                SetField("UnknownSpaceMinimumZoom", 0d);
                SetField("UnknownSpaceMaximumZoom", 0d);
            }
        }

        /// <summary>
        /// The incident body for ProtectVideoPlaybackAsync, serialized to JSON by that method.
        /// </summary>
        public class ProtectVideo : FieldObject, IProtectVideo
        {
            [Field("Start")]
            public DateTime Start
            {
                get { return GetField<DateTime>("Start"); }
                set { SetField(value, "Start"); }
            }

            [Field("Stop")]
            public DateTime Stop
            {
                get { return GetField<DateTime>("Stop"); }
                set { SetField(value, "Stop"); }
            }

            /// <summary>
            /// Nullable, so a Duration can be left unset independently of the Start and Stop
            /// fields.
            /// </summary>
            [Field("Duration")]
            public int? Duration
            {
                get { return GetField<int?>("Duration"); }
                set { SetField(value, "Duration"); }
            }

            [Field("Protect")]
            public bool Protect
            {
                get { return GetField<Boolean>("Protect"); }
                set { SetField(value, "Protect"); }
            }

            /// <summary>
            /// Start and Stop default to DateTime.MinValue, Duration to 0 and Protect to false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Start", DateTime.MinValue);
                SetField("Stop", DateTime.MinValue);
                SetField("Duration", 0);
                SetField("Protect", false);
            }
        }

        /// <summary>
        /// One zone of a motion detection, returned by MotionDetection.GetZonesAsync.
        /// </summary>
        public class MotionDetectionZone : FieldObject, IMotionDetectionZone
        {
            [Field("Id")]
            public int Id
            {
                get { return GetField<int>("Id"); }
                set { SetField(value, "Id"); }
            }

            [Field("MacroBlockHeight")]
            public int? MacroBlockHeight
            {
                get { return GetField<int?>("MacroBlockHeight"); }
                set { SetField(value, "MacroBlockHeight"); }
            }

            [Field("MacroBlockWidth")]
            public int? MacroBlockWidth
            {
                get { return GetField<int?>("MacroBlockWidth"); }
                set { SetField(value, "MacroBlockWidth"); }
            }

            [Field("MapHeight")]
            public int? MapHeight
            {
                get { return GetField<int?>("MapHeight"); }
                set { SetField(value, "MapHeight"); }
            }

            [Field("MapWidth")]
            public int? MapWidth
            {
                get { return GetField<int?>("MapWidth"); }
                set { SetField(value, "MapWidth"); }
            }

            [Field("MotionOffEvent")]
            public int? MotionOffEvent
            {
                get { return GetField<int?>("MotionOffEvent"); }
                set { SetField(value, "MotionOffEvent"); }
            }

            [Field("MotionOffThreshold")]
            public int? MotionOffThreshold
            {
                get { return GetField<int?>("MotionOffThreshold"); }
                set { SetField(value, "MotionOffThreshold"); }
            }

            [Field("MotionOnEvent")]
            public int? MotionOnEvent
            {
                get { return GetField<int?>("MotionOnEvent"); }
                set { SetField(value, "MotionOnEvent"); }
            }

            [Field("MotionOnThreshold")]
            public int? MotionOnThreshold
            {
                get { return GetField<int?>("MotionOnThreshold"); }
                set { SetField(value, "MotionOnThreshold"); }
            }

            [Field("Sensitivity")]
            public int? Sensitivity
            {
                get { return GetField<int?>("Sensitivity"); }
                set { SetField(value, "Sensitivity"); }
            }

            /// <summary>
            /// Sets every zone field to 0, including the nullable ones, so none reads as null after
            /// initialization.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", 0);
                SetField("MacroBlockHeight", 0);
                SetField("MacroBlockWidth", 0);
                SetField("MapHeight", 0);
                SetField("MapWidth", 0);
                SetField("MotionOffEvent", 0);
                SetField("MotionOffThreshold", 0);
                SetField("MotionOnEvent", 0);
                SetField("MotionOnThreshold", 0);
                SetField("Sensitivity", 0);
            }
        }

        /// <summary>
        /// Derives from FieldObjectWithRelations rather than FieldObject, which lets it fetch its
        /// own zones relation.
        /// </summary>
        public class MotionDetection : FieldObjectWithRelations, IMotionDetection
        {
            /// <summary>
            /// This value also feeds the path in GetZonesAsync, so it must hold the record's loaded
            /// ScheduleId before zones are requested.
            /// </summary>
            [Field("ScheduleId")]
            public Guid ScheduleId
            {
                get { return GetField<Guid>("ScheduleId"); }
                set { SetField(value, "ScheduleId"); }
            }

            [Field("Enabled")]
            public bool? Enabled
            {
                get { return GetField<Boolean?>("Enabled"); }
                set { SetField(value, "Enabled"); }
            }

            [Field("CameraApplicationHardwareDetection")]
            public string CameraApplicationHardwareDetection
            {
                get => GetField("CameraApplicationHardwareDetection");
                set => SetField(value, "CameraApplicationHardwareDetection");
            }

            [Field("ConsecutiveFrame")]
            public bool? ConsecutiveFrame
            {
                get => GetField<Boolean?>("ConsecutiveFrame");
                set => SetField(value, "ConsecutiveFrame");
            }

            [Field("HardwareDetection")]
            public bool? HardwareDetection
            {
                get => GetField<Boolean?>("HardwareDetection");
                set => SetField(value, "HardwareDetection");
            }

            [Field("IsH264")]
            public bool? IsH264
            {
                get => GetField<Boolean?>("IsH264");
                set => SetField(value, "IsH264");
            }

            [Field("H264ChromaWeight")]
            public int? H264ChromaWeight
            {
                get => GetField<Int32?>("H264ChromaWeight");
                set => SetField(value, "H264ChromaWeight");
            }

            [Field("H264LumaWeight")]
            public int? H264LumaWeight
            {
                get => GetField<Int32?>("H264LumaWeight");
                set => SetField(value, "H264LumaWeight");
            }

            [Field("H264MacroBlockWeight")]
            public int? H264MacroBlockWeight
            {
                get => GetField<Int32?>("H264MacroBlockWeight");
                set => SetField(value, "H264MacroBlockWeight");
            }

            [Field("H264VectorWeight")]
            public int? H264VectorWeight
            {
                get => GetField<Int32?>("H264VectorWeight");
                set => SetField(value, "H264VectorWeight");
            }

            [Field("MotionDetectorMode")]
            public string MotionDetectorMode
            {
                get => GetField("MotionDetectorMode");
                set => SetField(value, "MotionDetectorMode");
            }

            [Field("Sensitivity")]
            public int? Sensitivity
            {
                get => GetField<Int32?>("Sensitivity");
                set => SetField(value, "Sensitivity");
            }

            public Task<ObservableCollection<IMotionDetectionZone>> GetZonesAsync()
            {
                // The path embeds the current ScheduleId, as in
                // "MotionDetections/{ScheduleId}/Zones", and results are keyed by the zone's int
                // Id.
                return GetFieldObjectRelationAsync<MotionDetectionZone, IMotionDetectionZone>($"MotionDetections/{ScheduleId}/Zones", "Id", false, true);
            }
            /// <summary>
            /// Sets every field to false, 0 or an empty value, including ScheduleId, which becomes
            /// the empty Guid.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("ScheduleId", Guid.Empty);
                SetField("Enabled", false);
                SetField("CameraApplicationHardwareDetection", "");
                SetField("ConsecutiveFrame", false);
                SetField("HardwareDetection", false);
                SetField("IsH264", false);
                SetField("H264ChromaWeight", 0);
                SetField("H264LumaWeight", 0);
                SetField("H264MacroBlockWeight", 0);
                SetField("H264VectorWeight", 0);
                SetField("MotionDetectorMode", "");
                SetField("Sensitivity", 0);
            }
        }

        /// <summary>
        /// One parsed item of a thumbnail response, filled by LoadFields in the instance
        /// GenerateThumbnailsAsync.
        /// </summary>
        public class ThumbnailData : FieldObject, IThumbnailData
        {
            [Field("Timestamp")]
            public DateTime Timestamp
            {
                get => GetField<DateTime>("Timestamp");
                set => SetField(value, "Timestamp");
            }

            [Field("Thumbnail")]
            public byte[] Thumbnail
            {
                get
                {
                    // The Thumbnail field is stored as base64 text, and each get decodes it again,
                    // producing a new array every time.
                    var str = this.GetField("Thumbnail");
                    // Convert.FromBase64String throws FormatException for text that is not valid
                    // base64, and ArgumentNullException for null.
                    return Convert.FromBase64String(str);
                }
                set
                {
                    // The byte array is stored as base64 text. A null value makes
                    // Convert.ToBase64String throw ArgumentNullException before anything is
                    // stored.
                    string str = Convert.ToBase64String(value);
                    SetField(str, "Thumbnail");
                }
            }

            /// <summary>
            /// Timestamp starts at DateTime.MinValue and Thumbnail at an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Timestamp", DateTime.MinValue);
                SetField("Thumbnail", "");
            }
        }

        /// <summary>
        /// Request body for the instance GenerateThumbnailsAsync. The static batch method sets only
        /// Time, Width, Count and Timeout.
        /// </summary>
        public class ThumbnailRequest : FieldObject, IThumbnailRequest
        {
            [Field("Time")]
            public DateTime? Time
            {
                get => GetField<DateTime?>("Time");
                set => SetField(value, "Time");
            }

            [Field("StartTime")]
            public DateTime? StartTime
            {
                get => GetField<DateTime?>("StartTime");
                set => SetField(value, "StartTime");
            }

            [Field("EndTime")]
            public DateTime? EndTime
            {
                get => GetField<DateTime?>("EndTime");
                set => SetField(value, "EndTime");
            }

            [Field("Count")]
            public int? Count
            {
                get => GetField<Int32?>("Count");
                set => SetField(value, "Count");
            }

            /// <summary>
            /// Width is the only non-nullable value in the request; the other request fields are
            /// nullable.
            /// </summary>
            [Field("Width")]
            public int Width
            {
                get => GetField<Int32>("Width");
                set => SetField(value, "Width");
            }

            [Field("Timeout")]
            public int? Timeout
            {
                get => GetField<Int32?>("Timeout");
                set => SetField(value, "Timeout");
            }

            /// <summary>
            /// Every nullable field gets a concrete default here: DateTime.MinValue for the three
            /// times and 0 for Count, Width and Timeout.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Time", DateTime.MinValue);
                SetField("StartTime", DateTime.MinValue);
                SetField("EndTime", DateTime.MinValue);
                SetField("Count", 0);
                SetField("Width", 0);
                SetField("Timeout", 0);
            }
        }

        /// <summary>
        /// One user record from GetFederationUserMultilevelInfoAsync.
        /// </summary>
        public class UserInfo : FieldObject, IUserInfo
        {
            [Field("UserId")]
            public Guid UserId
            {
                get => GetField<Guid>("UserId");
                set => SetField(value, "UserId");
            }

            [Field("UserLevel")]
            public int UserLevel
            {
                get => GetField<Int32>("UserLevel");
                set => SetField(value, "UserLevel");
            }

            [Field("SystemId")]
            public string SystemId
            {
                get => GetField("SystemId");
                set => SetField(value, "SystemId");
            }

            [Field("SkipPtzEvaluation")]
            public bool SkipPtzEvaluation
            {
                get => GetField<Boolean>("SkipPtzEvaluation");
                set => SetField(value, "SkipPtzEvaluation");
            }

            /// <summary>
            /// Sets UserId to the empty Guid, UserLevel to 0, SystemId to an empty string and
            /// SkipPtzEvaluation to false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("UserId", Guid.Empty);
                SetField("UserLevel", 0);
                SetField("SystemId", "");
                SetField("SkipPtzEvaluation", false);
            }
        }

        /// <summary>
        /// A capability identified by a string Id rather than a number, paired with a Supported
        /// flag.
        /// </summary>
        public class FeatureCapability : FieldObject, IFeatureCapability
        {
            [Field("Id")]
            public string Id
            {
                get => GetField("Id");
                set => SetField(value, "Id");
            }

            [Field("Supported")]
            public bool Supported
            {
                get => GetField<Boolean>("Supported");
                set => SetField(value, "Supported");
            }

            /// <summary>
            /// Sets Id to an empty string and Supported to false.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", "");
                SetField("Supported", false);
            }
        }

        /// <summary>
        /// A certificate entry with an int Id and the certificate held as a string.
        /// </summary>
        public class EncryptionCertificate : FieldObject, IEncryptionCertificate
        {
            [Field("Id")]
            public int Id
            {
                get => GetField<Int32>("Id");
                set => SetField(value, "Id");            
            }

            [Field("Cert")]
            public string Cert
            {
                get => GetField("Cert");
                set => SetField(value, "Cert");
            }

            /// <summary>
            /// Calls the base initialization before setting Id to 0 and Cert to an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                base.InitializeAllFields();

                SetField("Id", 0);
                SetField("Cert", "");
            }
        }

        /// <summary>
        /// The body passed to ControlPtzAsync. Both user ids are nullable Guids.
        /// </summary>
        public class ControlPtz : FieldObject, IControlPtz
        {
            [Field("Command")]
            public string Command
            {
                get => GetField("Command");
                set => SetField(value, "Command");
            }

            [Field("Arg1")]
            public int Arg1
            {
                get => GetField<int>("Arg1");
                set => SetField(value, "Arg1");
            }

            [Field("Arg2")]
            public int Arg2
            {
                get => GetField<int>("Arg2");
                set => SetField(value, "Arg2");
            }

            [Field("UserAppId")]
            public Guid? UserAppId
            {
                get => GetField<Guid?>("UserAppId");
                set => SetField(value, "UserAppId");
            }

            [Field("UserId")]
            public Guid? UserId
            {
                get => GetField<Guid?>("UserId");
                set => SetField(value, "UserId");
            }

            /// <summary>
            /// The two user ids default to the empty Guid rather than null.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Command", "");
                SetField("Arg1", 0);
                SetField("Arg2", 0);
                SetField("UserAppId", Guid.Empty);
                SetField("UserId", Guid.Empty);
            }
        }

        /// <summary>
        /// The single object returned by GetBlockCameraInfoAsync.
        /// </summary>
        public class BlockInfo : FieldObject, IBlockInfo
        {
            [Field("IsBlocked")]
            public bool IsBlocked
            {
                get => GetField<Boolean>("IsBlocked");
                set => SetField(value, "IsBlocked");  
            }

            [Field("BlockLevel")]
            public int BlockLevel
            {
                get => GetField<Int32>("BlockLevel");
                set => SetField(value, "BlockLevel");  
            }

            [Field("UserLevel")]
            public int UserLevel
            {
                get => GetField<Int32>("UserLevel");
                set => SetField(value, "UserLevel");  
            }

            [Field("StartTime")]
            public DateTime StartTime
            {
                get => GetField<DateTime>("StartTime");
                set => SetField(value, "StartTime");  
            }

            [Field("EndTime")]
            public DateTime EndTime
            {
                get => GetField<DateTime>("EndTime");
                set => SetField(value, "EndTime");  
            }

            /// <summary>
            /// Sets IsBlocked to false, the two levels to 0, and both times to DateTime.MinValue.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("IsBlocked", false);
                SetField("BlockLevel", 0);
                SetField("UserLevel", 0);
                SetField("StartTime", DateTime.MinValue);
                SetField("EndTime", DateTime.MinValue);
            }
        }

        /// <summary>
        /// Shared by the Aux, Patterns and Presets relations. Its int Id is the same type that
        /// GotoPresetAsync and RunPatternAsync take.
        /// </summary>
        public class PtzInfo : FieldObject, IPtzInfo
        {
            [Field("Id")]
            public int Id
            {
                get => GetField<int>("Id");
                set => SetField(value, "Id");
            }

            [Field("Name")]
            public String Name
            {
                get => GetField("Name");
                set => SetField(value, "Name");
            }

            /// <summary>
            /// Sets Id to 0 and Name to an empty string.
            /// </summary>
            public override void InitializeAllFields()
            {
                SetField("Id", 0);
                SetField("Name", "");
            }
        }

        #endregion // Nested Classes

    }

}
