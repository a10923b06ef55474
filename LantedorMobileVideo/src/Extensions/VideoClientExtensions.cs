/*
 * Translates media gateway streaming statuses and player states into the app's VideoStreamingError
 * values, so error handling can work with one error type. Both overloads are switches that return
 * None for any value without a case, including non-error states such as Playing. None therefore
 * means no mapped error, not a healthy stream.
 */
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Video.Data;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class VideoClientExtensions
    {
        public static VideoStreamingError ToVideoStreamingError(this StreamingConnectionStatus streamingConnectionStatus)
        {
            switch (streamingConnectionStatus)
            {
                case StreamingConnectionStatus.ArchiverNotRunning:
                    return VideoStreamingError.ArchiverNotRunning;
                case StreamingConnectionStatus.CameraNotRunning:
                    return VideoStreamingError.CameraNotRunning;
                case StreamingConnectionStatus.CouldNotGetData:
                    return VideoStreamingError.CouldNotGetData;
                case StreamingConnectionStatus.CouldNotGetDataFromUnit:
                    return VideoStreamingError.CouldNotGetDataFromUnit;
                case StreamingConnectionStatus.DatabaseUpgradeRequired:
                    return VideoStreamingError.DatabaseUpgradeRequired;
                case StreamingConnectionStatus.NotEnoughBandwidth:
                    return VideoStreamingError.NotEnoughBandwidth;
                // A sequence that is still being prepared is reported as VirtualCameraNoOutput,
                // matching the STR_VIRTUAL_CAMERA_NO_OUTPUT text that VideoHelper shows for the
                // same status.
                case StreamingConnectionStatus.VideoSequenceStillPreparing:
                    return VideoStreamingError.VirtualCameraNoOutput;
                case StreamingConnectionStatus.Blocked:
                    return VideoStreamingError.Blocked;
                case StreamingConnectionStatus.StreamUnreachable:
                    return VideoStreamingError.StreamUnreachable;
                case StreamingConnectionStatus.ConnectionNotSuccessful:
                    return VideoStreamingError.ConnectionNotSuccessful;
                case StreamingConnectionStatus.UnauthorizedToken:
                    return VideoStreamingError.UnauthorizedToken;
                default:
                    return VideoStreamingError.None;
            }
        }

        public static VideoStreamingError ToVideoStreamingError(this PlayerState playerState)
        {
            // PlayerState.Error has no case and yields None even though IsError reports it as an
            // error, so a caller relying only on this result will not see that error.
            switch (playerState)
            {
                case PlayerState.BeginReached:
                    return VideoStreamingError.BeginReached;
                case PlayerState.EndReached:
                    return VideoStreamingError.EndReached;
                case PlayerState.NoVideoSequenceAvailable:
                    return VideoStreamingError.NoVideoSequenceAvailable;
                case PlayerState.InsufficientSecurityInformation:
                    return VideoStreamingError.InsufficientSecurityInformation;
                default:
                    return VideoStreamingError.None;
            }
        }
    }
}
