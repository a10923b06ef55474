/*
 * Classifies streaming connection statuses into error, loading and playing groups, each a switch
 * that returns true for its listed statuses and false for the rest. No status appears in more than
 * one group. A status that is not listed falls into none of them, so a caller checking all three
 * sees it as neither failing, loading nor playing.
 */
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class StreamingConnectionStatusExtensions
    {
        public static bool IsError(this StreamingConnectionStatus status)
        {
            switch (status)
            {
                // Three of these error statuses, RequestTimedOut, MediaRouterStreamNotFound and
                // StreamLost, have no case in ToVideoStreamingError and map to
                // VideoStreamingError.None there, so IsError can be true while the converted error
                // is None.
                case StreamingConnectionStatus.CouldNotGetData:
                case StreamingConnectionStatus.CouldNotGetDataFromUnit:
                case StreamingConnectionStatus.VideoSequenceStillPreparing:
                case StreamingConnectionStatus.RequestTimedOut:
                case StreamingConnectionStatus.NotEnoughBandwidth:
                case StreamingConnectionStatus.DatabaseUpgradeRequired:
                case StreamingConnectionStatus.MediaRouterStreamNotFound:
                case StreamingConnectionStatus.CameraNotRunning:
                case StreamingConnectionStatus.ArchiverNotRunning:
                case StreamingConnectionStatus.StreamUnreachable:
                case StreamingConnectionStatus.Blocked:
                case StreamingConnectionStatus.StreamLost:
                case StreamingConnectionStatus.ConnectionNotSuccessful:
                case StreamingConnectionStatus.UnauthorizedToken:
                    return true;
            }

            return false;
        }

        public static bool IsLoading(this StreamingConnectionStatus status)
        {
            switch (status)
            {
                // RequestingNextBufferAtArchiver counts as loading alongside the initial requests,
                // so fetching more playback data shows as loading rather than playing.
                case StreamingConnectionStatus.Initializing:
                case StreamingConnectionStatus.ConnectingToMediaRouter:
                case StreamingConnectionStatus.ConnectingToArchiver:
                case StreamingConnectionStatus.RequestingLiveStream:
                case StreamingConnectionStatus.AnalyzingStream:
                case StreamingConnectionStatus.WaitingForDownload:
                case StreamingConnectionStatus.RequestingPlaybackStream:
                case StreamingConnectionStatus.RequestingNextBufferAtArchiver:
                case StreamingConnectionStatus.ConnectingToUnit:
                case StreamingConnectionStatus.Buffering:
                case StreamingConnectionStatus.RequestingStreamFromUnit:
                case StreamingConnectionStatus.ReadingArchives:
                case StreamingConnectionStatus.SearchingArchives:
                case StreamingConnectionStatus.AwaitingSyncTime:
                case StreamingConnectionStatus.RequestingEncryption:
                case StreamingConnectionStatus.DecodingStream:
                    return true;
            }

            return false;
        }

        public static bool IsPlaying(this StreamingConnectionStatus status)
        {
            switch (status)
            {
                // BufferingCompleted is grouped with Playing, so a fully buffered stream reports
                // as playing.
                case StreamingConnectionStatus.Playing:
                case StreamingConnectionStatus.BufferingCompleted:
                    return true;
            }

            return false;
        }
    }
}
