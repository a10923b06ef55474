/*
 * Sorts a StreamingConnectionStatus by whether playback can continue: IsImpossibleToPlay returns
 * true for the nine listed failure statuses and false for any other value. A new failure status
 * therefore counts only once it is added to the case list.
 */
namespace Lantedor.Media.Gateway.Client.Common
{
    public static class Extension
    {
        public static bool IsImpossibleToPlay(this StreamingConnectionStatus status)
        {
            switch (status)
            {
                case StreamingConnectionStatus.CouldNotGetData:
                case StreamingConnectionStatus.CouldNotGetDataFromUnit:
                case StreamingConnectionStatus.VirtualCameraNoOutput:
                case StreamingConnectionStatus.NotEnoughBandwidth:
                case StreamingConnectionStatus.DatabaseUpgradeRequired:
                case StreamingConnectionStatus.StreamUnreachable:
                case StreamingConnectionStatus.Blocked:
                case StreamingConnectionStatus.ConnectionNotSuccessful:
                case StreamingConnectionStatus.UnauthorizedToken:
                    return true;
                default:
                    return false;
            }
        }
    }
}
