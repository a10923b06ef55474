namespace Lantedor.Mobile.MissionControl.Services
{
    /// <summary>
    /// The missions the user follows.
    /// </summary>
    public interface IMissionTrackingManager
    {
    }
}
