namespace Lantedor.Mobile.AccessControl.Pages.ViewModels
{
    /// <summary>
    /// Duration units used in UI.
    /// </summary>
    public enum DurationUnit
    {
        /// <summary>
        /// Minutes.
        /// </summary>
        Minutes,

        /// <summary>
        /// Hours.
        /// </summary>
        Hours
    }
}
