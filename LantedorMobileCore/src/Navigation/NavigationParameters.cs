/*
 * Parameter object passed between pages, with values set only inside this assembly;
 * IsNavigatingBack derives from NavigationMode, which starts as Unknown.
 */
namespace Lantedor.Mobile.Core.Navigation
{
    public class NavigationParameters
    {
        internal const string NavigationModeName = "__NavigationMode";
        internal const string PageParametersName = "__PageParameters";

        public string DestinationPage { get; internal set; }

        public bool IsNavigationAnimated { get; internal set; }

        public bool IsNavigationModal { get; internal set; }

        public bool IsNavigatingBack => NavigationMode == NavigationMode.Back;

        public NavigationMode NavigationMode { get; internal set; } = NavigationMode.Unknown;

        /// <summary>
        /// Protected internal, so only this assembly or a subclass can create one.
        /// </summary>
        protected internal NavigationParameters()
        {
        }
    }
}
