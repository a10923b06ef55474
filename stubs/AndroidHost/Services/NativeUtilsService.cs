// A stand-in for the Android notification checks on this machine: the app's notifications are
// allowed, as on a phone whose user has not turned them off, and a desktop gets no push handle.
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class NativeUtilsService : INativeUtilsService
    {
        public bool AreRemoteNotificationsEnabled() => true;

        public bool RefreshPushHandleToken() => false;
    }
}
