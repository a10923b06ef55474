/*
 * Describes what a PTZ device supports, all in one flat field object. It holds flags for changing
 * the protocol, PTZ number, camera link, and idle and lock delays, plus flags for speed control
 * and deletion. It gives counts and base numbers for presets, patterns, preset tours and aux, and
 * a camera number range. It also gives pan, tilt, zoom, field-of-view and focal-length limits. The
 * limits grouped under spherical, zoom-factor and unknown spaces are nullable, while the plain
 * pan, tilt and maximum zoom-factor limits are non-nullable doubles. Autotracking,
 * LicensePlateRecognition, Omnicast and Sipelia are listed as supporting it.
 */
#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Autotracking, LicensePlateRecognition, Omnicast, Sipelia
    /// </summary>
    public interface IPtzCapabilitiesInfo : IFieldObject
    {
        bool ProtocolChangeSupported
        {
            get;
            set;
        }

        bool PtzControlEnabled
        {
            get;
            set;
        }

        bool PtzNumberChangeSupported
        {
            get;
            set;
        }

        bool PtzSpeedControlSupported
        {
            get;
            set;
        }

        bool CameraLinkChangeSupported
        {
            get;
            set;
        }

        bool DeletionSupported
        {
            get;
            set;
        }

        bool IdleDelayChangeSupported
        {
            get;
            set;
        }

        bool LockDelayChangeSupported
        {
            get;
            set;
        }

        /// <summary>
        /// SupportedCommands is one string, not a list or set of flags, so any splitting of it is
        /// left to the code that reads it.
        /// </summary>
        string SupportedCommands
        {
            get;
            set;
        }

        bool SecondaryIOPortRequired
        {
            get;
            set;
        }

        bool RemoteDataRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Each count pairs by name with a Base value of the same kind: NumberOfPresets with
        /// PresetBase, NumberOfPattern with PatternBase, NumberOfPresetTours with PresetTourBase
        /// and NumberOfAux with AuxBase.
        /// </summary>
        int NumberOfPresets
        {
            get;
            set;
        }

        int NumberOfPattern
        {
            get;
            set;
        }

        int NumberOfPresetTours
        {
            get;
            set;
        }

        int NumberOfAux
        {
            get;
            set;
        }

        /// <summary>
        /// Both camera numbers are ints, and this interface does not require the minimum to be at
        /// or below the maximum.
        /// </summary>
        int MinimumCameraNumber
        {
            get;
            set;
        }

        int MaximumCameraNumber
        {
            get;
            set;
        }

        int PresetBase
        {
            get;
            set;
        }

        int PatternBase
        {
            get;
            set;
        }

        int AuxBase
        {
            get;
            set;
        }

        int PresetTourBase
        {
            get;
            set;
        }

        int ProductCode
        {
            get;
            set;
        }

        /// <summary>
        /// MaximumZoomFactor and the four pan and tilt limits after it are non-nullable, so they
        /// always hold a number, unlike the nullable space limits that follow.
        /// </summary>
        double MaximumZoomFactor
        {
            get;
            set;
        }

        double MinimumPan
        {
            get;
            set;
        }

        double MaximumPan
        {
            get;
            set;
        }

        double MinimumTilt
        {
            get;
            set;
        }

        double MaximumTilt
        {
            get;
            set;
        }

        /// <summary>
        /// The spherical-space group has minimum and maximum pan and tilt, followed by left, right,
        /// up and down device limits, and each can be null on its own.
        /// </summary>
        double? SphericalSpaceMinimumPan
        {
            get;
            set;
        }

        double? SphericalSpaceMaximumPan
        {
            get;
            set;
        }

        double? SphericalSpaceMinimumTilt
        {
            get;
            set;
        }

        double? SphericalSpaceMaximumTilt
        {
            get;
            set;
        }

        double? SphericalSpacePanLeftDeviceLimit
        {
            get;
            set;
        }

        double? SphericalSpacePanRightDeviceLimit
        {
            get;
            set;
        }

        double? SphericalSpaceTiltUpDeviceLimit
        {
            get;
            set;
        }

        double? SphericalSpaceTiltDownDeviceLimit
        {
            get;
            set;
        }

        /// <summary>
        /// The zoom-factor space, the horizontal and vertical fields of view, and the focal length
        /// each come as a nullable minimum and maximum pair.
        /// </summary>
        double? ZoomFactorSpaceMinimum
        {
            get;
            set;
        }

        double? ZoomFactorSpaceMaximum
        {
            get;
            set;
        }

        double? MinimumHorizontalFieldOfView
        {
            get;
            set;
        }

        double? MaximumHorizontalFieldOfView
        {
            get;
            set;
        }

        double? MinimumVerticalFieldOfView
        {
            get;
            set;
        }

        double? MaximumVerticalFieldOfView
        {
            get;
            set;
        }

        double? MinimumFocalLength
        {
            get;
            set;
        }

        double? MaximumFocalLength
        {
            get;
            set;
        }

        /// <summary>
        /// The unknown-space group repeats nullable minimum and maximum pairs for pan, tilt and
        /// zoom, kept separate from the spherical group and from the non-nullable limits.
        /// </summary>
        double? UnknownSpaceMinimumPan
        {
            get;
            set;
        }

        double? UnknownSpaceMaximumPan
        {
            get;
            set;
        }

        double? UnknownSpaceMinimumTilt
        {
            get;
            set;
        }

        double? UnknownSpaceMaximumTilt
        {
            get;
            set;
        }

        double? UnknownSpaceMinimumZoom
        {
            get;
            set;
        }

        double? UnknownSpaceMaximumZoom
        {
            get;
            set;
        }
    }
}
