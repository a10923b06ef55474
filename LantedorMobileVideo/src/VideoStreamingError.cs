/*
 * Video streaming errors, with None meaning no error; every other member carries a Text attribute
 * naming a string resource key, in the same key form that ResourcesProvider.GetString is given
 * elsewhere.
 */
using Lantedor.Mobile.Core.Attributes;

namespace Lantedor.Mobile.Video {
    /// <summary>
    /// SC video streaming erorrs
    /// </summary>
    public enum VideoStreamingError {
        /// <summary>
        /// None is the first member and so has value 0, which is the enum's default, so an unset
        /// VideoStreamingError reads as None.
        /// </summary>
        None,
        [Text("STR_COULD_NOT_GET_DATA", true)]
        CouldNotGetData,
        [Text("STR_COULD_NOT_GET_DATA_FROM_UNIT", true)]
        CouldNotGetDataFromUnit,
        [Text("STR_VIRTUAL_CAMERA_NO_OUTPUT", true)]
        VirtualCameraNoOutput,
        [Text("STR_NOT_ENOUGH_BANDWITH", true)]
        NotEnoughBandwidth,
        [Text("STR_DATABASE_UPGRADE_REQUIRED", true)]
        DatabaseUpgradeRequired,
        [Text("STR_BLOCKED", true)]
        Blocked,
        [Text("STR_STREAM_UNREACHABLE", true)]
        StreamUnreachable,
        [Text("STR_CONNECTION_NOT_SUCCESSFUL", true)]
        ConnectionNotSuccessful,
        [Text("STR_UNAUTHORIZED_TOKEN", true)]
        UnauthorizedToken,
        [Text("STR_CAMERA_NOT_RUNNING", true)]
        CameraNotRunning,
        [Text("STR_ARCHIVER_NOT_RUNNING", true)]
        ArchiverNotRunning,
        [Text("STR_BEGIN_REACHED", true)]
        BeginReached,
        [Text("STR_END_REACHED", true)]
        EndReached,
        [Text("STE_INSUFFICIENT_SECURITY_INFORMATION", true)]
        InsufficientSecurityInformation,
        [Text("STE_NO_RECORDED_VIDEO", true)]
        NoVideoSequenceAvailable
    }
}
