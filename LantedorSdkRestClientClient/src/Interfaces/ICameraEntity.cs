/*
 * Presents a camera as a locatable entity: recording and encryption settings that callers can
 * change, plus states and related ids they can only read. Asynchronous calls load related lists,
 * such as certificates, capabilities, presets, recording modes and streams, generate thumbnails,
 * and start or stop recording. Only the thumbnail and recording calls take an optional
 * cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The CameraEntity entity as its callers see it.</summary>
    public interface ICameraEntity : ILocatableEntity
    {
        String CameraSubType { get; }
        UInt32 DefaultManualRecordingTime { get; set; }
        bool EncryptionEnabled { get; set; }
        String EncryptionType { get; set; }
        String ExternalSystemType { get; }
        String FederationStreamUsage { get; }
        bool MetadataRecording { get; set; }
        /// <summary>
        /// The pre-event and post-event times, like the default manual recording time, are
        /// unsigned, so a negative value can never be set.
        /// </summary>
        UInt32 PostEventRecordingTime { get; set; }
        UInt32 PreEventRecordingTime { get; set; }
        String RecordingState { get; }
        bool RedundantArchiving { get; set; }
        Guid RoleType { get; }
        Guid ThumbnailId { get; }
        Guid Unit { get; }
        Guid VideoEncoderDevice { get; }
        Task<ObservableCollection<IEncryptionCertificate>> GetEncryptionCertificatesAsync();
        Task<ObservableCollection<IFeatureCapability>> GetFeatureCapabilitiesAsync();
        /// <summary>
        /// Returns a plain List, while the other loaders here return observable collections.
        /// </summary>
        Task<List<IThumbnailData>> GenerateThumbnailsAsync(IThumbnailRequest value, CancellationToken? token = null);
        Task<ObservableCollection<IPtzInfo>> GetPresetsAsync();
        Task<IPtzCapabilitiesInfo> GetPtzCapabilitiesAsync();
        Task<ObservableCollection<IRecordingMode>> GetRecordingModesAsync();
        Task<IRestResponse> StartRecordingAsync(CancellationToken? token = null);
        Task<IRestResponse> StopRecordingAsync(CancellationToken? token = null);
        Task<ObservableCollection<IStreamUsageInfo>> GetStreamsAsync();
    }
}
