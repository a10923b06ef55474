/*
 * Reports whether the device is rooted or jailbroken.
 */
namespace Lantedor.Mobile.Core.Services
{
    public interface IRootCheckService
    {
        bool IsDeviceRootedOrJailBroken();
    }
}
