/*
 * Builds the telemetry property set for one navigation: the elapsed time, the short names of the
 * source and destination pages, and the modal and animated flags. Any value that is not supplied
 * is left out instead of being written as empty.
 */
using Lantedor.Mobile.Core.Services;
using System.Collections.Generic;

namespace Lantedor.Mobile.Core.Helpers
{
    public static class NavigationServicePerfHelper
    {
        public const int TraceTimeThresholdInMs = 2000;

        public static Dictionary<string, string> BuildCommonNavigationPerfProperties(string sourcePage, string destinationPage,
            double elapsedTime = double.MinValue, bool? modal = null, bool? animated = null)
        {
            var  properties = new Dictionary<string, string>();

            // double.MinValue means no time was given. N0 uses the current culture, so 12345 gives
            // "12" and, in en-US, "12,345".
            if (elapsedTime != double.MinValue)
            {
                properties.Add("Time Rounded (s)", (elapsedTime / 1000).ToString("N0"));
                properties.Add("Time Exact (ms)", elapsedTime.ToString("N0"));
            }
            // Only the text after the last dot is kept, so "App.Views.HomePage" becomes
            // "HomePage". A name with no dot is kept whole, and a null name is skipped below.
            string[] sourceSplitArr = sourcePage?.Split('.');
            if (sourceSplitArr?.Length > 0)
            {
                sourcePage = sourceSplitArr[sourceSplitArr.Length - 1];
            }

            if (!string.IsNullOrWhiteSpace(sourcePage))
            {
                properties.Add("Source Page", sourcePage);
            }

            // A destination that GetPageNameFromId resolves is shown by that name. Otherwise the
            // raw destination is shortened the same way.
            var procutionPageName = NavigationService.GetPageNameFromId(destinationPage) ?? destinationPage;
            string[] destinationSplitArr = procutionPageName?.Split('.');
            if (destinationSplitArr?.Length > 0)
            {
                procutionPageName = destinationSplitArr[destinationSplitArr.Length - 1];
            }
            if (!string.IsNullOrWhiteSpace(procutionPageName))
            {
                properties.Add("Destination Page", procutionPageName);
            }

            if (modal != null)
            {
                properties.Add("Modal", modal.ToString());
            }
            if (animated != null)
            {
                properties.Add("Animated", animated.ToString());
            }

            return properties;
        }
    }
}
