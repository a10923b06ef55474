/*
 * Camera lifecycle states reported by ICameraService.State; Closed is the enum's default value.
 */
namespace Lantedor.Mobile.Interfaces.Services
{
    public enum CameraState
    {
        Closed,
        Opened,
        Connecting,
        Recording
    }
}
