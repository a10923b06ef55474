namespace Lantedor.Mobile.Core.Services
{
    /// <summary>
    /// The device the app runs on; see <see cref="DeviceService"/>.
    /// </summary>
    public interface IDeviceService : Prism.Services.IDeviceService
    {
    }
}
