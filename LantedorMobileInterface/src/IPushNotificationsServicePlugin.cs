/*
 * Mobile service plugin contract that pushes one notification asynchronously and returns a boolean
 * result.
 */
using Lantedor.Sdk.Rest.Client.Role;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interface
{
    public interface IPushNotificationsServicePlugin : IMobileServicePlugin
    {
        Task<bool> PushNotificationAsync(INotification notification);
    }
}
