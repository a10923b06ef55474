/*
 * Holds the criteria for filtering camera events: a message text, the selected cameras, the
 * selected camera container entities and the event types to include. Each property setter goes
 * through SetProperty from Bindable. Copy takes another filter's values and gives this filter its
 * own list copies. Equals compares the message and all three lists, including the order of their
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lantedor.Mobile.Core.Mvvm;

namespace Lantedor.Mobile.Video.Data
{
    public class CameraEventsFilter : Bindable, IEquatable<CameraEventsFilter>
    {
        #region Fields

        /// <summary>
        /// Event types a new filter starts with. Each instance gets its own copy of this list, so
        /// changing one filter's list leaves this default and other filters unchanged.
        /// </summary>
        private static readonly IList<CameraEventTypeFilter> CameraEventTypeFiltersDefaultValue = new List<CameraEventTypeFilter>
        {
            CameraEventTypeFilter.Analytics,
            CameraEventTypeFilter.Bookmarks,
        };

        private string _message = string.Empty;
        private IList<Guid> _selectedCameras = new List<Guid>();
        /// <summary>
        /// ToList gives this instance a separate list that starts with Analytics and Bookmarks.
        /// </summary>
        private IList<CameraEventTypeFilter> _cameraEventTypeFilters = CameraEventTypeFiltersDefaultValue.ToList();
        private IList<Guid> _selectedCameraContainerEntities = new List<Guid>();

        #endregion Fields

        #region Properties

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public IList<Guid> SelectedCameras
        {
            get => _selectedCameras;
            set => SetProperty(ref _selectedCameras, value);
        }

        public IList<CameraEventTypeFilter> CameraEventTypeFilters
        {
            get => _cameraEventTypeFilters;
            set => SetProperty(ref _cameraEventTypeFilters, value);
        }

        public IList<Guid> SelectedCameraContainerEntities
        {
            get => _selectedCameraContainerEntities;
            set => SetProperty(ref _selectedCameraContainerEntities, value);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies the message and copies each list with ToList, so later changes to the source
        /// filter's lists do not reach this one. A null list in the source stays null here because
        /// of the ?. operator. otherFilters must not be null, or the first read throws a
        /// NullReferenceException.
        /// </summary>
        public void Copy(CameraEventsFilter otherFilters)
        {
            Message = otherFilters.Message;
            SelectedCameras = otherFilters.SelectedCameras?.ToList();
            CameraEventTypeFilters = otherFilters.CameraEventTypeFilters?.ToList();
            SelectedCameraContainerEntities = otherFilters.SelectedCameraContainerEntities?.ToList();
        }

        /// <summary>
        /// Returns true only when the messages match and each of the three lists is equal item by
        /// item in the same order. For example, [Analytics, Bookmarks] and [Bookmarks, Analytics]
        /// are not equal. Because Message.Equals is called on this instance, its Message must not
        /// be null.
        /// </summary>
        public bool Equals(CameraEventsFilter otherFilters)
        {
            if (otherFilters == null)
            {
                return false;
            }

            // Check message
            if (!Message.Equals(otherFilters.Message))
            {
                return false;
            }

            // Check selected camera container entities
            var otherSelectedCameraContainerEntities = otherFilters.SelectedCameraContainerEntities;
            // Two null lists count as equal. A null list and a non-null list do not, and two empty
            // lists pass SequenceEqual.
            if (SelectedCameraContainerEntities != null || otherSelectedCameraContainerEntities != null)
            {
                if (SelectedCameraContainerEntities == null || otherSelectedCameraContainerEntities == null)
                {
                    return false;
                }

                if (!SelectedCameraContainerEntities.SequenceEqual(otherSelectedCameraContainerEntities))
                {
                    return false;
                }
            }

            // Check camera event type filters
            var otherCameraEventTypeFilters = otherFilters.CameraEventTypeFilters;
            if (CameraEventTypeFilters != null || otherCameraEventTypeFilters != null)
            {
                if (CameraEventTypeFilters == null || otherCameraEventTypeFilters == null)
                {
                    return false;
                }

                if (!CameraEventTypeFilters.SequenceEqual(otherCameraEventTypeFilters))
                {
                    return false;
                }
            }

            // Check selected cameras
            var otherSelectedCameras = otherFilters.SelectedCameras;
            if (SelectedCameras != null || otherSelectedCameras != null)
            {
                if (SelectedCameras == null || otherSelectedCameras == null)
                {
                    return false;
                }

                if (!SelectedCameras.SequenceEqual(otherSelectedCameras))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Methods
    }
}
