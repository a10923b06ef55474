/*
 * Turns player states, streaming connection statuses and stream usages into display text by
 * looking up a fixed resource key for each value through ResourcesProvider.GetString. The three
 * methods are independent switches with no shared state. They differ for values without a case:
 * player states and usages fall back to the enum member name, which is not localized, while
 * streaming statuses fall back to an empty string, leaving a caller nothing to display.
 */
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Resources;

namespace Lantedor.Mobile.Video.Helpers
{
    public static class VideoHelper
    {
        public static string GetPlayerState(PlayerState state)
        {
            switch (state)
            {
                // Keys are passed to the lookup exactly as written, including the STE_ prefixed
                // ones and their spelling, so editing a key here without editing the resource
                // entries makes it look up a different entry.
                case PlayerState.BeginReached:
                    return ResourcesProvider.GetString("STR_BEGIN_REACHED");
                case PlayerState.EndReached:
                    return ResourcesProvider.GetString("STR_END_REACHED");
                case PlayerState.InsufficientSecurityInformation:
                    return ResourcesProvider.GetString("STE_INSUFFICIENT_SECURITY_INFORMATION");
                case PlayerState.NoVideoSequenceAvailable:
                    return ResourcesProvider.GetString("STE_NO_RECORDED_VIDEO");
                case PlayerState.Playing:
                    return ResourcesProvider.GetString("STR_PLAYING");
                // WaitingForSyncTime and WaitingForData share the STR_AWAITING_SYNC_TIME and
                // STR_BUFFERING keys with the AwaitingSyncTime and Buffering statuses in
                // GetStreamingStatus, so changing those texts changes both displays.
                case PlayerState.WaitingForSyncTime:
                    return ResourcesProvider.GetString("STR_AWAITING_SYNC_TIME");
                case PlayerState.WaitingForData:
                    return ResourcesProvider.GetString("STR_BUFFERING");
                // DelayedSeek has display text here but belongs to none of the
                // PlayerStateExtensions groups, so it is neither error, loading, playing nor
                // stopped.
                case PlayerState.DelayedSeek:
                    return ResourcesProvider.GetString("STR_DELAYED_SEEK");
                // The generic Error state gets its own text here, while ToVideoStreamingError maps
                // it to None.
                case PlayerState.Error:
                    return ResourcesProvider.GetString("STR_ERROR");
                case PlayerState.Paused:
                    return ResourcesProvider.GetString("STR_PAUSED");
                case PlayerState.Rewinding:
                    return ResourcesProvider.GetString("STR_REWINDING");
                case PlayerState.Starting:
                    return ResourcesProvider.GetString("STR_STARTING");
                case PlayerState.Stopped:
                    return ResourcesProvider.GetString("STR_STOPPED");
                case PlayerState.WaitingForArchiverData:
                    return ResourcesProvider.GetString("STR_WAITING_FOR_ARCHIVER_DATA");
                default:
                    // An unlisted state shows its raw enum member name, which is not localized.
                    return state.ToString();
            }
        }

        public static string GetStreamingStatus(StreamingConnectionStatus status)
        {
            switch (status)
            {
                case StreamingConnectionStatus.AnalyzingStream:
                    return ResourcesProvider.GetString("STR_ANALYZING_STREAM");
                case StreamingConnectionStatus.ArchiverNotRunning:
                    return ResourcesProvider.GetString("STR_ARCHIVER_NOT_RUNNING");
                case StreamingConnectionStatus.AwaitingSyncTime:
                    return ResourcesProvider.GetString("STR_AWAITING_SYNC_TIME");
                case StreamingConnectionStatus.Blocked:
                    return ResourcesProvider.GetString("STR_BLOCKED");
                case StreamingConnectionStatus.Buffering:
                    return ResourcesProvider.GetString("STR_BUFFERING");
                case StreamingConnectionStatus.BufferingCompleted:
                    return ResourcesProvider.GetString("STR_BUFFERING_COMPLETED");
                case StreamingConnectionStatus.CameraNotRunning:
                    return ResourcesProvider.GetString("STR_CAMERA_NOT_RUNNING");
                case StreamingConnectionStatus.ConnectingToArchiver:
                    return ResourcesProvider.GetString("STR_CONNECTING_TO_ARCHIVER");
                case StreamingConnectionStatus.ConnectingToMediaRouter:
                    return ResourcesProvider.GetString("STR_CONNECTING_TO_MEDIAROUTER");
                case StreamingConnectionStatus.ConnectingToUnit:
                    return ResourcesProvider.GetString("STR_CONNECTING_TO_UNIT");
                case StreamingConnectionStatus.ConnectionNotSuccessful:
                    return ResourcesProvider.GetString("STR_CONNECTION_NOT_SUCCESSFUL");
                case StreamingConnectionStatus.CouldNotGetData:
                    return ResourcesProvider.GetString("STR_COULD_NOT_GET_DATA");
                case StreamingConnectionStatus.CouldNotGetDataFromUnit:
                    return ResourcesProvider.GetString("STR_COULD_NOT_GET_DATA_FROM_UNIT");
                case StreamingConnectionStatus.DatabaseUpgradeRequired:
                    return ResourcesProvider.GetString("STR_DATABASE_UPGRADE_REQUIRED");
                case StreamingConnectionStatus.DecodingStream:
                    return ResourcesProvider.GetString("STR_DECODING_STREAM");
                case StreamingConnectionStatus.Initializing:
                    return ResourcesProvider.GetString("STR_INITIALIZING");
                case StreamingConnectionStatus.MediaRouterStreamNotFound:
                    return ResourcesProvider.GetString("STR_MEDIA_ROUTER_STREAM_NOT_FOUND");
                case StreamingConnectionStatus.NotEnoughBandwidth:
                    return ResourcesProvider.GetString("STR_NOT_ENOUGH_BANDWITH");
                case StreamingConnectionStatus.ReadingArchives:
                    return ResourcesProvider.GetString("STR_READING_ARCHIVES");
                case StreamingConnectionStatus.RequestTimedOut:
                    return ResourcesProvider.GetString("STR_REQUEST_TIMED_OUT");
                case StreamingConnectionStatus.RequestingEncryption:
                    return ResourcesProvider.GetString("STR_REQUESTING_ENCRYPTION");
                case StreamingConnectionStatus.RequestingLiveStream:
                    return ResourcesProvider.GetString("STR_REQUESTING_LIVE_STREAM");
                // Fetching the next archive buffer shows the same text as
                // RequestingPlaybackStream, so the user sees one message for both the initial
                // request and later buffer requests.
                case StreamingConnectionStatus.RequestingNextBufferAtArchiver:
                    return ResourcesProvider.GetString("STR_REQUESTING_PLAYBACK_STREAM");
                case StreamingConnectionStatus.RequestingPlaybackStream:
                    return ResourcesProvider.GetString("STR_REQUESTING_PLAYBACK_STREAM");
                case StreamingConnectionStatus.SearchingArchives:
                    return ResourcesProvider.GetString("STR_SEARCHING_ARCHIVES");
                case StreamingConnectionStatus.StreamLost:
                    return ResourcesProvider.GetString("STR_STREAM_LOST");
                case StreamingConnectionStatus.StreamUnreachable:
                    return ResourcesProvider.GetString("STR_STREAM_UNREACHABLE");
                case StreamingConnectionStatus.UnauthorizedToken:
                    return ResourcesProvider.GetString("STR_UNAUTHORIZED_TOKEN");
                case StreamingConnectionStatus.VideoSequenceStillPreparing:
                    return ResourcesProvider.GetString("STR_VIRTUAL_CAMERA_NO_OUTPUT");
                case StreamingConnectionStatus.WaitingForDownload:
                    return ResourcesProvider.GetString("STR_WAITING_FOR_DOWNLOAD");
                // Playing uses the STE_LABEL_STREAMING key, while BufferingCompleted, which
                // IsPlaying also treats as playing, has its own STR_BUFFERING_COMPLETED text.
                case StreamingConnectionStatus.Playing:
                    return ResourcesProvider.GetString("STE_LABEL_STREAMING");
                default:
                    // Unlisted statuses give an empty string rather than the enum name; this
                    // includes RequestingStreamFromUnit, which IsLoading counts as loading.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Takes the gateway's StreamUsage; a VideoStreamUsage must first go through
        /// ToMediaStreamUsage, whose plain cast decides which case is reached.
        /// </summary>
        public static string GetStreamUsage(StreamUsage usage)
        {
            switch (usage)
            {
                case StreamUsage.Live:
                    return ResourcesProvider.GetString("STR_LIVE");
                case StreamUsage.Recording:
                    return ResourcesProvider.GetString("STR_RECORDING");
                case StreamUsage.Remote:
                    return ResourcesProvider.GetString("STR_REMOTE");
                case StreamUsage.LowResolution:
                    return ResourcesProvider.GetString("STR_LOW_RESOLUTION");
                case StreamUsage.HighResolution:
                    return ResourcesProvider.GetString("STR_HIGH_RESOLUTION");
                default:
                    // Any other usage, such as a number cast from VideoStreamUsage that names no
                    // StreamUsage member, displays as its enum name or, for an unnamed value, its
                    // number.
                    return usage.ToString();
            }
        }
    }
}
