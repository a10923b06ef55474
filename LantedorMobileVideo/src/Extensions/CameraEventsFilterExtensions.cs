/*
 * Narrows a camera event filter to the event types a user may see, by copying it and then removing
 * from the copy every type filter that is missing from the allowed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Video.Data;
using Lantedor.Sdk.Rest.Client.Client;

namespace Lantedor.Mobile.Video.Extensions
{
    static class CameraEventsFilterExtensions
    {
        public static CameraEventsFilter FilterOnlyAvailableCameraEventTypeForUser(this CameraEventsFilter cameraEventsFilter,
            IList<CameraEventTypeFilter> availableCameraEventTypeFiltersForUser)
        {
            var newCameraEventFilter = new CameraEventsFilter();
            newCameraEventFilter.Copy(cameraEventsFilter);

            foreach (var cameraEventTypeFilter in cameraEventsFilter.CameraEventTypeFilters)
            {
                // Membership uses the list's Contains, so matching follows CameraEventTypeFilter
                // equality; an empty allowed list removes every type filter.
                if (!availableCameraEventTypeFiltersForUser.Contains(cameraEventTypeFilter))
                {
                    newCameraEventFilter.CameraEventTypeFilters.Remove(cameraEventTypeFilter);
                }
            }

            return newCameraEventFilter;
        }
    }
}
