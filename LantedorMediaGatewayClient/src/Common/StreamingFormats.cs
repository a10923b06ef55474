/*
 * Declares the video encodings, the delivery channels and the connection states that a stream can
 * be in.
 */
namespace Lantedor.Media.Gateway.Client.Common
{
    public enum SupportedVideoFormat
    {
        MJpeg,
        H264,
        RawH264,
        H265
    }

    /// <summary>
    /// How the frames of a stream reach the client.
    /// </summary>
    public enum SupportedCommunicationFormat
    {
        SignalR,
        WebSocket,
        JPEG
    }

    /// <summary>
    /// The values run from connection and request steps, through buffering and Playing, to the
    /// failure states from CouldNotGetData on. No value is numbered, so each one's number follows
    /// its position, and inserting a member shifts every member after it.
    /// </summary>
    public enum StreamingConnectionStatus
    {
        Initializing,
        ConnectingToMediaRouter,
        ConnectingToArchiver,
        ConnectingToUnit,
        RequestingLiveStream,
        RequestingPlaybackStream,
        RequestingStreamFromUnit,
        RequestingNextBufferAtArchiver,
        RequestingEncryption,
        AnalyzingStream,
        DecodingStream,
        WaitingForDownload,
        SearchingArchives,
        ReadingArchives,
        AwaitingSyncTime,
        Buffering,
        BufferingCompleted,
        Playing,
        CouldNotGetData,
        CouldNotGetDataFromUnit,
        VideoSequenceStillPreparing,
        VirtualCameraNoOutput,
        RequestTimedOut,
        NotEnoughBandwidth,
        DatabaseUpgradeRequired,
        MediaRouterStreamNotFound,
        CameraNotRunning,
        ArchiverNotRunning,
        StreamUnreachable,
        StreamLost,
        Blocked,
        ConnectionNotSuccessful,
        UnauthorizedToken
    }
}
