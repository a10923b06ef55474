/*
 * Platform helpers that report whether remote notifications are enabled and refresh the push
 * token.
 */
namespace Lantedor.Mobile.Interfaces.Services
{
    public interface INativeUtilsService
    {
        bool AreRemoteNotificationsEnabled();
        bool RefreshPushHandleToken();
    }
}
