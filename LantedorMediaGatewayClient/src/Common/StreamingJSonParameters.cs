#if __IOS__
using Foundation;
#endif

namespace Lantedor.Media.Gateway.Client.Common
{
    public enum ConfigurationSource
    {
        Unspecified,
        UseServerDefault,
        UseInputStream,
        UseSpecific
    }

    public enum PlaybackCommandType
    {
        Play,
        Pause,
        Resume,
        PlayNextFrame,
        PlayPreviousFrame
    }

    public enum PlayerState
    {
        Stopped = 0,
        Buffering = 1,
        Playing = 2,
        Starting = 3,
        Paused = 4,
        Stopping = 5,
        Rewinding = 6,
        BeginReached = 7,
        EndReached = 8,
        WaitingForArchiverData = 9,
        NoVideoSequenceAvailable = 10,
        AwaitingSynchronizedTime = 11,
        Error = 12,
        DelayedSeek = 13,
        InsufficientSecurityInformation = 14,
        Requesting = 15,
        WaitingForSyncTime = 16,
        WaitingForData = 17,
        Invalid = -1
    }

    public enum PtzCommandType
    {
        InvalidCommand,
        [PtzActivity]
        StartZoom,
        StopZoom,
        [PtzActivity]
        StartPanTilt,
        StopPanTilt,
        [PtzActivity]
        GoToPreset,
        SetPreset,
        ClearPreset,
        [PtzActivity]
        StartIris,
        StopIris,
        [PtzActivity]
        StartFocus,
        StopFocus,
        SetAuxiliary,
        ClearAuxiliary,
        StartPattern,
        StopPattern,
        [PtzActivity]
        RunPattern,
        ClearPattern,
        [PtzActivity]
        Flip,
        Enter,
        Home,
        MenuOn,
        MenuOff,
        MenuUp,
        MenuDown,
        MenuLeft,
        MenuRight,
        MenuNext,
        MenuPrevious,
        MenuStop,
        MenuCancel,
        MenuTextMode,
        SpecificCommand,
        Vcr,
        Eject,
        Stop,
        Record,
        Pause,
        Play,
        Rewind,
        Fastfoward,
        NextFrame,
        PrevKeyFrame,
        [PtzActivity]
        GoToPosition,
        [PtzActivity]
        RunTour,
        [PtzActivity]
        RunSequence,
        SetPositionZero,
        [PtzActivity]
        GoToAbsolutePosition,
        [PtzActivity]
        GoToRelativePosition,
        GetPosition,
        MenuUpUp,
        MenuDownUp,
        MenuLeftUp,
        MenuRightUp,
        MenuUpDown,
        MenuDownDown,
        MenuLeftDown,
        MenuRightDown,
        Alarm,
        Sequence,
        Clear,
        Set,
        First,
        MenuBank,
        MenuStart,
        MenuNumber,
        MenuExit,
        MenuScrollLeft,
        MenuScrollRight,
        MenuScrollUp,
        MenuScrollDown,
        Lock,
        OverrideLock,
        [PtzActivity]
        GoToNormalizedPosition,
        [PtzActivity]
        GoToImagePosition,
        LastCommand = 0xFFFF,
        // Names of the capabilities, each read from the bit of the command that starts it.
        Zoom = StartZoom,
        ContinuousZoom = StartZoom,
        ContinuousPan = StartPanTilt,
        Preset = GoToPreset,
        Iris = StartIris,
        Focus = StartFocus
    }

    public enum StreamUsage
    {
        Live,
        Recording,
        Remote,
        LowResolution,
        HighResolution,
        LiveLowestResolution
    }
}
