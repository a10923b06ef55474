/*
 * Pairs an identifier string with a parameter class that adds OK-button text and a description to
 * a string-typed navigation base.
 */
using Lantedor.Mobile.Core.Navigation;

namespace Lantedor.Mobile.MissionControl.Pages.Views 
{
    public static class InputTextPageParameters 
    {
        /// <summary>
        /// Declared static rather than const, so callers read its current value at run time.
        /// </summary>
        public static string Id = "{1887337f-4849-4e07-b07c-7f5e818ef64d}";

        public class Parameters : TaskCompletionNavigationParameters<string>
        {
            public string OkText { get; set; }

            public string Description { get; set; }

            public Parameters()
            {

            }
        }
    }
}
