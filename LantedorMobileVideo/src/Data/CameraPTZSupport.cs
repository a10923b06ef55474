/*
 * Works out which PTZ controls a camera offers to the user, from the camera's subtype, the user's
 * privileges and, on newer REST versions, the PTZ capabilities the camera reports. The results are
 * exposed as bindable properties that only Initialize can set.
 */
using System;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Video.Extensions;
using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.Video.Data
{
    public class CameraPTZSupport : Bindable, IPTZSupport
    {
        #region Fields

        private bool _canUseFocus;
        private bool _canUseIris;
        private bool _canUsePanTilt;
        private bool _canUseZoom;
        private bool _canUsePresets;
        private int _presetBase;

        #endregion Fields

        #region Properties

        public bool CanUseFocus
        {
            get => _canUseFocus;
            private set => SetProperty(ref _canUseFocus, value);
        }

        public bool CanUseIris
        {
            get => _canUseIris;
            private set => SetProperty(ref _canUseIris, value);
        }

        public bool CanUsePanTilt
        {
            get => _canUsePanTilt;
            private set => SetProperty(ref _canUsePanTilt, value);
        }

        public bool CanUseZoom
        {
            get => _canUseZoom;
            private set => SetProperty(ref _canUseZoom, value);
        }

        public bool CanUsePresets
        {
            get => _canUsePresets;
            private set => SetProperty(ref _canUsePresets, value);
        }

        public int PresetBase
        {
            get => _presetBase;
            private set => SetProperty(ref _presetBase, value);
        }

        #endregion Properties

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions. Flags set
        /// before the await are visible at once and may be narrowed once the capability query
        /// returns. For a non-PTZ camera, or without the outer privilege, no property is touched
        /// and each keeps its current value, which is false or 0 on a new instance.
        /// </summary>
        public async void Initialize(
            CameraEntity camera,
            EntityPrivilegeData privileges,
            Version restVersion)
        {
            // A null camera or a null subtype becomes "None", so the method returns before
            // privileges is read. privileges must be non-null only for PTZ cameras.
            var cameraType = camera?.CameraSubType ?? "None";
            var canUsePtz = cameraType == "PTZCamera";
            if (!canUsePtz)
            {
                return;
            }

            // Each flag below is set only when this outer privilege is granted.
            if (privileges.HasGrantedPrivilege("{b04cddbe-b774-4735-ac7d-32c1adbabd2b}"))
            {
                // One privilege controls both focus and iris.
                var hasFocusAndIrisPrivilege = privileges.HasGrantedPrivilege("{acaa8270-2deb-4654-860f-c027acfed80d}");

                CanUsePresets = privileges.HasGrantedPrivilege("{22750895-0efa-421f-aac3-0935ebebe3a2}");
                CanUseFocus = hasFocusAndIrisPrivilege;
                CanUseIris = hasFocusAndIrisPrivilege;
                CanUseZoom = true;
                CanUsePanTilt = true;
                PresetBase = 0;

                if (restVersion >= new Version(2, 1, 1, 0))
                {
                    var ptzCapabilities = await camera.GetPtzCapabilitiesAsync();
                    // &= can only clear a flag and never set it. If the privilege gives true and
                    // the camera does not support the command, the result is false. If the
                    // privilege gives false, the flag stays false.
                    CanUseFocus &= ptzCapabilities.IsSupportedCommand(Media.Gateway.Client.Common.PtzCommandType.Focus);
                    CanUseIris &= ptzCapabilities.IsSupportedCommand(Media.Gateway.Client.Common.PtzCommandType.Iris);
                    CanUsePresets &= ptzCapabilities.IsSupportedCommand(Media.Gateway.Client.Common.PtzCommandType.Preset);
                    CanUseZoom &= ptzCapabilities.IsSupportedCommand(Media.Gateway.Client.Common.PtzCommandType.ContinuousZoom);
                    CanUsePanTilt &= ptzCapabilities.IsSupportedCommand(Media.Gateway.Client.Common.PtzCommandType.ContinuousPan);
                    // Replaces the default of 0 with the preset base number that the camera
                    // reports.
                    PresetBase = ptzCapabilities.PresetBase;
                }
            }
        }
    }
}
