/*
 * Converts between a CameraEventTypeFilter and its localized display label, looked up from the
 * resource strings. The labels are fetched on every call, so they follow the current resources.
 * ConvertBack depends on the five labels being distinct.
 */
using System;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Resources;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.Converters
{
    public class CameraEventTypeToStringConverter : ValueConverter<CameraEventTypeFilter, string>
    {
        /// <summary>
        /// Compares the text against each localized label in turn, and the first match wins. If two
        /// resources ever produced the same text, the earlier check would decide the result.
        /// </summary>
        public override CameraEventTypeFilter ConvertBack(string cameraEventType)
        {
            if (cameraEventType == ResourcesProvider.GetString("STR_ANALYTICS"))
            {
                return CameraEventTypeFilter.Analytics;
            }
            if (cameraEventType == ResourcesProvider.GetString("STR_BOOKMARKS"))
            {
                return CameraEventTypeFilter.Bookmarks;
            }
            if (cameraEventType == ResourcesProvider.GetString("STE_EVENT_CAMERA_ARCHIVEFILEDELETED"))
            {
                return CameraEventTypeFilter.FileDeleted;
            }
            if (cameraEventType == ResourcesProvider.GetString("STE_EVENT_CAMERA_MOTION"))
            {
                return CameraEventTypeFilter.Motion;
            }
            if (cameraEventType == ResourcesProvider.GetString("STR_RECORDING"))
            {
                return CameraEventTypeFilter.Recording;
            }

            // Text that matches no label, including null or an empty string, falls back to
            // Bookmarks.
            return CameraEventTypeFilter.Bookmarks;
        }

        public override string Convert(CameraEventTypeFilter cameraEventType)
        {
            // Starts empty so that a filter value not covered by the switch displays as an empty
            // string.
            string displayFilter = "";
            switch (cameraEventType)
            {
                case CameraEventTypeFilter.Analytics:
                    displayFilter = ResourcesProvider.GetString("STR_ANALYTICS");
                    break;

                case CameraEventTypeFilter.Bookmarks:
                    displayFilter = ResourcesProvider.GetString("STR_BOOKMARKS");
                    break;

                case CameraEventTypeFilter.FileDeleted:
                    displayFilter = ResourcesProvider.GetString("STE_EVENT_CAMERA_ARCHIVEFILEDELETED");
                    break;

                case CameraEventTypeFilter.Motion:
                    displayFilter = ResourcesProvider.GetString("STE_EVENT_CAMERA_MOTION");
                    break;

                case CameraEventTypeFilter.Recording:
                    displayFilter = ResourcesProvider.GetString("STR_RECORDING");
                    break;
            }

            return displayFilter;
        }
    }
}
