namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    /// <summary>
    /// Constants of the settings pages.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Trace levels.
        /// </summary>
        internal static class Tracing
        {
            public const string Information = "Information";
        }
    }
}
