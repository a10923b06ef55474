/*
 * Video playback commands: play, pause, go live, jump back and segment navigation.
 */
namespace Lantedor.Mobile.Video {
    public enum VideoCommand {
        Play,
        Pause,
        GoLive,
        JumpBack,
        NextSegment,
        PreviousSegment
    }
}
