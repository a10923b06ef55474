/*
 * Sorts media player states into error, loading, playing and stopped groups, so a caller can test
 * a state with one call; each method is a switch that returns true for its listed states and false
 * otherwise.
 */
using Lantedor.Media.Gateway.Client.Common;

namespace Lantedor.Mobile.Video.Extensions
{
    public static class PlayerStateExtensions
    {
        public static bool IsError(this PlayerState state)
        {
            switch (state)
            {
                // Reaching the start or end of the recording counts as an error here; the four
                // states other than Error each map to their own VideoStreamingError in
                // ToVideoStreamingError, while Error maps to None.
                case PlayerState.BeginReached:
                case PlayerState.EndReached:
                case PlayerState.NoVideoSequenceAvailable:
                case PlayerState.Error:
                case PlayerState.InsufficientSecurityInformation:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsLoading(this PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Rewinding:
                case PlayerState.WaitingForSyncTime:
                case PlayerState.WaitingForData:
                case PlayerState.WaitingForArchiverData:
                case PlayerState.Starting:
                    return true;
            }

            return false;
        }

        public static bool IsPlaying(this PlayerState state)
        {
            switch (state)
            {
                case PlayerState.Playing:
                    return true;
            }

            return false;
        }

        public static bool IsStopped(this PlayerState state)
        {
            switch (state)
            {
                // Paused counts as stopped, so IsStopped cannot tell a pause from a full stop.
                case PlayerState.Stopped:
                case PlayerState.Paused:
                    return true;
            }

            return false;
        }
    }
}
