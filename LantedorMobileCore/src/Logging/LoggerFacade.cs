using System.Diagnostics;
using Prism.Logging;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Logging
{
    /// <summary>
    /// Provides logging facilities for the application
    /// </summary>
    internal class LoggerFacade : ILoggerFacade
    {
        /// <summary>
        /// Writes the message to the application trace.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="category"></param>
        /// <param name="priority"></param>
        public void Log(string message, Category category, Priority priority)
        {
            // For exceptions, Prism's message is passed as the detail under a fixed title. Other
            // categories use the message as the title with empty detail.
            if (category == Category.Exception)
                Application.Current.Trace(GetLogSeverity(category), "Exception caught by Prism", message);
            else
                Application.Current.Trace(GetLogSeverity(category), message, string.Empty);
        }

        /// <summary>
        /// Gets a string representing a category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        private string GetLogSeverity(Category category)
        {
            switch (category)
            {
                case Category.Exception:
                    return "Error";
                case Category.Debug:
                    return "Debug";
                case Category.Warn:
                    return "Warning";
                case Category.Info:
                // Info and any unknown category map to "Information".
                default:
                    return "Information";
            }
        }
    }
}
