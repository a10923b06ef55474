namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// This is use to know if app is In Background or in Foreground (iOS)
    /// </summary>
    public interface ISuspendAware
    {
        /// <summary>
        /// Called when the app goes to the background, then OnResume on return.
        /// </summary>
        void OnSleep();
        void OnResume();
    }
}
