/*
 * Read-only view model for one alert row, built from a source object and display values; only
 * Distance and PriorityText can change after construction. When the source is a custom payload
 * event whose message deserializes, the payload's description, address and nonzero coordinates
 * replace the title, description and location passed in. Refresh recomputes the distance from a
 * current location supplied by the caller and re-announces Timestamp so bound views read it again.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Plugins.Correlation;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Common;
using System;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public sealed class AlertItem : Bindable
    {
        public AlertItem(object source, string title, string description, DateTime timestamp, int priority, GeoCoordinate location, Color? tintColor = null, ImageSource thumbnail = null)
        {
            Source = source;
            Title = title;
            Description = description;
            Timestamp = timestamp;
            Priority = priority;
            // Priorities 0 and int.MaxValue leave PriorityText null, so no number is shown; a
            // priority of 3 gives "3".
            if (priority != 0 && priority != int.MaxValue)
            {
                PriorityText = priority.ToString();
            }
            Location = location;
            // Without a tint color the alert falls back to aqua.
            TintColor = tintColor.HasValue ? tintColor.Value : Color.Aqua;
            Thumbnail = thumbnail;

            if (source is CustomPayloadEvent customPayloadEvent)
            {
                if (CustomEventPayload.TryDeserialize(customPayloadEvent.Message, out var customPayload))
                {
                    Title = customPayload.Description;
                    Description = customPayload.Address;

                    // A coordinate of exactly zero on either axis counts as absent, so the
                    // location from the constructor arguments stays.
                    if (customPayload.Latitude != 0 && customPayload.Longitude != 0)
                    {
                        Location = new GeoCoordinate(customPayload.Latitude, customPayload.Longitude);
                    }
                }
            }
        }

        #region Public Properties

        public object Source { get; }

        public string Title { get; }

        public string Description { get; }

        public GeoCoordinate Location { get; }

        public DateTime Timestamp { get;  }

        public int Priority { get; }

        public string PriorityText { get; set; }

        private Distance? _distance;
        public Distance? Distance
        {
            get { return _distance; }
            set { SetProperty(ref _distance, value); }
        }

        public Color TintColor { get; }

        public ImageSource Thumbnail { get; }

        #endregion

        #region Internal Methods

        internal void Refresh(GeoCoordinate currentLocation)
        {
            // Distance stays null, clearing any earlier value, when the current location is
            // missing or the alert has no usable location.
            Distance? distance = null;
            if (Location != null && !Location.IsNull)
            {
                if (currentLocation != null )
                {
                    distance = GeoTools.GetDistance(currentLocation, Location);
                }
            }

            this.Distance = distance;

            // Timestamp does not change here; the notification makes bindings re-read it on each
            // refresh.
            RaisePropertyChanged(nameof(Timestamp));
        }

        #endregion
    }
}
