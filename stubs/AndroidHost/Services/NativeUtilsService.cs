// A stand-in for the Android push notification checks on this machine: a desktop gets no push
// notifications.
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class NativeUtilsService : INativeUtilsService
    {
        public bool AreRemoteNotificationsEnabled() => false;

        public bool RefreshPushHandleToken() => false;
    }
}
