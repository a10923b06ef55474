/*
 * Prism's device service exposed through IDeviceService with nothing added.
 */
namespace Lantedor.Mobile.Core.Services
{
    public class DeviceService : Prism.Services.DeviceService, IDeviceService
    {
    }
}
