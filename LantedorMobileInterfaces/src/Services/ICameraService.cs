/*
 * Device camera acting as an IVideoSource. It starts and stops capture and recording, toggles the
 * flashlight and switches cameras, and signals state and flashlight changes through events. The
 * Supports* flags tell callers whether the flashlight and camera-switch operations apply.
 * Initialize receives the workspace client, whose RegisterCameraFeedAsync returns the same
 * CameraActivationResponse type as StartRecordingAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Client.Model;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICameraService : IVideoSource
    {
        VideoStats VideoStats { get; }
        bool IsFlashlight { get; }
        bool IsRecording { get; }
        CameraState State { get; }
        bool SupportsFlashlight { get; }
        bool SupportsSwitchCameras { get; }
        IEnumerable<Resolution> SupportedResolutions { get; }
        /// <summary>
        /// Settable flags that govern whether capture pauses on sleep and restarts on wake.
        /// </summary>
        bool SuspendCaptureOnSleep { get; set; }
        bool ResumeCaptureOnWake { get; set; }

        event EventHandler FlashlightChanged;
        event EventHandler<CameraStateEventArgs> StateChanged;

        void Initialize(IWorkspaceSecurityCenterClient client);
        Task ToggleFlashlightAsync();
        Task<bool> StartCameraCaptureAsync();
        Task<CameraActivationResponse> StartRecordingAsync();
        void StopCameraCapture();
        void StopRecording();
        Task SwitchCameraAsync();

        Guid GetCameraId();
    }
}
