// A stand-in for Android's secure window flag on this machine: a terminal takes no screenshots
// of the app to hide, so the setting is only kept.
using Lantedor.Mobile.Core.Services;

namespace AndroidHost
{
    public sealed class SecureBackgroundService : ISecureBackgroundService
    {
        public static bool IsEnabled { get; private set; }

        public void SetEnabled(bool enabled) => IsEnabled = enabled;
    }
}
