using System.ComponentModel;

namespace Lantedor.Mobile.Video.Interfaces {
    /// <summary>
    /// Represent the supported PTZ features of a camera.
    /// </summary>
    public interface IPTZSupport : INotifyPropertyChanged {
        /// <summary>
        /// Gets a boolean indicating if focus is supported.
        /// </summary>
        bool CanUseFocus { get; }

        /// <summary>
        /// Gets a boolean indicating if iris is supported.
        /// </summary>
        bool CanUseIris { get; }

        /// <summary>
        /// Gets a boolean indicating if pan-tilt is supported.
        /// </summary>
        bool CanUsePanTilt { get; }

        /// <summary>
        /// Gets a boolean indicating if zoom is supported.
        /// </summary>
        bool CanUseZoom { get; }

        /// <summary>
        /// Gets a boolean indicating if presets are supported.
        /// </summary>
        bool CanUsePresets { get; }

        /// <summary>
        /// Gets the presets number base.
        /// </summary>
        int PresetBase { get; }
    }
}
