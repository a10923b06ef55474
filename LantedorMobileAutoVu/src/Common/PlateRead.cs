/*
 * Wraps one licence plate read as a bindable model, built either from a live read event or from a
 * stored result item. Both constructors copy the source fields into change-notifying properties
 * and then call Init. Init must run last because it derives a display Address from whatever
 * Address and Location were filled. The event path goes through FillFromRead, which converts
 * thumbnail strings to image sources and parses the attribute XML and an optional hex colour.
 * Color starts as red and changes only when the event carries a non-empty default colour.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Common
{
    public sealed class PlateRead : Bindable
    {
        private string _address;
        private Guid _id;
        private GeoCoordinate _location;
        private string _plate;
        private string _plateState;
        private ImageSource _contextImage;
        private ImageSource _plateImage;
        private DateTime _timestamp;
        private bool _isManualRead;
        private Color _color = Color.Red;

        /// <summary>
        /// Built from a read event, PatrollerName and UnitName are never assigned and stay null.
        /// SourceId and PatrollerId are read from source before anything else, so a null source
        /// throws NullReferenceException here.
        /// </summary>
        public PlateRead(ILprReadEvent source)
        {
            SourceId = source.SourceEntity;
            PatrollerId = source.PatrollerId;
            FillFromRead(source);
            Init();
        }

        public PlateRead(PlateResultItem item)
        {
            Id = item.Id;
            SourceId = item.SourceId;
            PatrollerId = item.PatrollerId;
            Timestamp = item.Timestamp;
            Plate = item.Plate;
            PlateState = item.PlateState;
            Address = item.Address;
            Location = item.Location;
            Attributes = item.Attributes;
            PlateImage = item.LprThumbnailImage;
            ContextImage = item.ContextThumbnailImage;
            UnitName = item.UnitName;
            PatrollerName = item.PatrollerName;
            IsManualRead = item.IsManualRead;

            Init();
        }

        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value); }
        }

        public IDictionary<string, string> Attributes { get; private set; }

        public Color Color
        {
            get { return _color; }
            set { SetProperty(ref _color, value); }
        }

        public Guid Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public GeoCoordinate Location
        {
            get { return _location; }
            set { SetProperty(ref _location, value); }
        }

        public string Plate
        {
            get { return _plate; }
            set { SetProperty(ref _plate, value); }
        }

        public string PlateState
        {
            get { return _plateState; }
            set { SetProperty(ref _plateState, value); }
        }

        /// <summary>
        /// Appends the state in parentheses only when it is non-empty: plate "ABC123" with state
        /// "QC" gives "ABC123 (QC)", and with no state just "ABC123".
        /// </summary>
        public string PlateText
        {
            get
            {
                string text = Plate;
                if (!string.IsNullOrEmpty(_plateState))
                {
                    text = text + " (" + _plateState + ")";
                }
                return text;
            }
        }

        public ImageSource ContextImage
        {
            get { return _contextImage; }
            set { SetProperty(ref _contextImage, value); }
        }

        public ImageSource PlateImage
        {
            get { return _plateImage; }
            set { SetProperty(ref _plateImage, value); }
        }

        public Guid SourceId { get; }

        public Guid PatrollerId { get; }

        public string PatrollerName { get; }

        public string UnitName { get; }

        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { SetProperty(ref _timestamp, value); }
        }

        public bool IsManualRead
        {
            get => _isManualRead;
            set => SetProperty(ref _isManualRead, value);
        }

        /// <summary>
        /// Unlike PlateText, the parentheses are always written, so an empty state gives
        /// "PlateRead: ABC123 ()".
        /// </summary>
        public override string ToString()
        {
            return "PlateRead: " + Plate + " (" + PlateState + ")";
        }

        private void Init()
        {
            // An Address already supplied by the source is kept. Otherwise a Location that is
            // neither unknown nor null supplies it, and anything else falls back to "n/a".
            if (string.IsNullOrEmpty(Address))
            {
                // Use the GeoCoordinate string representation
                if (Location != null && !Location.IsUnknown && !Location.IsNull)
                {
                    Address = Location.ToString();
                }
                else
                {
                    Address = "n/a";
                }
            }
        }

        private void FillFromRead(ILprReadEvent read)
        {
            // Fields are assigned in order, and one FieldDoesNotExistException ends the whole
            // block. Properties set before the missing field keep their values, later ones keep
            // their defaults, and the exception is only traced.
            try
            {
                Id = read.Id;
                Timestamp = read.Timestamp;
                Plate = read.Plate;
                PlateState = read.PlateState;
                IsManualRead = read.ManualRead;

                ILocation location = read.LocationValue;
                // Location and Address come only from the event's location value; without it both
                // stay unset and Init falls back to "n/a".
                if (location != null)
                {
                    Location = new GeoCoordinate(location.Latitude, location.Longitude);
                    Address = location.Address;
                }

                string plateImage = read.LprThumbnailImage;
                // A null thumbnail string leaves the image null instead of calling the conversion.
                PlateImage = plateImage?.ToImageSource();

                string contextImage = read.ContextThumbnailImage;
                ContextImage = contextImage?.ToImageSource();

                Attributes = PlateResultItem.ExtractMetadataValues(read.AttributesXml);

                var defaultColor = read.DefaultColor;
                // An empty or missing default colour leaves the initial red in place.
                if (!string.IsNullOrEmpty(defaultColor))
                {
                    Color = ParseColor(defaultColor);
                }
            }
            catch (FieldDoesNotExistException ex)
            {
                Application.Current.Trace("Failed while getting fields", ex, null);
            }
        }

        /// <summary>
        /// Colour text that Color.FromHex rejects is traced and yields Color.Default, not the
        /// initial red.
        /// </summary>
        private static Color ParseColor(string text)
        {
            Color color = Color.Default;
            try
            {
                color = Color.FromHex(text);
            }
            catch (Exception exception)
            {
                Application.Current.Trace("Unable to parse color", exception, null);
            }
            return color;
        }
    }
}
