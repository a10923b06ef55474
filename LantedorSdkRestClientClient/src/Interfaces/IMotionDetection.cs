/*
 * A field object holding a camera's motion detection settings, mostly as nullable values. These
 * cover enable, consecutive frame, hardware and H.264 flags, four H.264 weights, sensitivity,
 * detector mode and schedule. Zones are fetched separately.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface IMotionDetection : IFieldObject
    {
        #region Properties
        Guid ScheduleId { get; set; }

        Nullable<bool> Enabled { get; set; }

        string CameraApplicationHardwareDetection { get; set; }

        Nullable<bool> ConsecutiveFrame { get; set; }

        Nullable<bool> HardwareDetection { get; set; }

        Nullable<bool> IsH264 { get; set; }

        /// <summary>
        /// The four H264 weights are nullable ints, so null stays distinct from a weight of zero.
        /// </summary>
        Nullable<int> H264ChromaWeight { get; set; }

        Nullable<int> H264LumaWeight { get; set; }

        Nullable<int> H264MacroBlockWeight { get; set; }

        Nullable<int> H264VectorWeight { get; set; }

        string MotionDetectorMode { get; set; }

        Nullable<int> Sensitivity { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// GetZonesAsync is the only method here and takes no filter; the zones are not among the
        /// settable properties.
        /// </summary>
        Task<ObservableCollection<IMotionDetectionZone>> GetZonesAsync();
        #endregion
    }
}
