namespace Lantedor.Mobile.Core.Events
{
    /// <summary>
    /// Define all app lifeCycle Steps
    /// </summary>
    public enum AppLifeCycleStep
    {
        /// <summary>
        /// The application is resuming.
        /// </summary>
        OnResume,
        /// <summary>
        /// The application is going to sleep.
        /// </summary>
        OnSleep
    }
}
