/*
 * Defines the hit categories and a bindable model of one plate hit, built either from a live hit
 * event or from a stored result item. The event path builds up to two PlateRead objects through
 * TryGetReads and parses the hit type name into its integer enum value. It also extracts the
 * attribute XML and an optional hex colour. The item path copies fields directly and orders the
 * two reads so that Read1 is the earlier one. Color starts red and changes only on the event path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu
{
    public enum HitType
    {
        /// <summary>
        /// Declaration order fixes the integers stored in PlateHit.HitType: Hotlist 0, Overtime 1,
        /// Permit 2, SharedPermit 3.
        /// </summary>
        Hotlist, Overtime, Permit, SharedPermit
    }
}

namespace Lantedor.Mobile.AutoVu.Common
{
    public sealed class PlateHit : Bindable
    {
        private int _hitType;
        private Guid _id;
        private PlateRead _read1;
        private PlateRead _read2;
        private Guid _ruleId;
        private DateTime _timestamp;
        private IDictionary<string, string> _attributes;
        private Color _color = Color.Red;

        /// <summary>
        /// From an event, PatrollerId, PatrollerName and UnitName are not assigned and keep their
        /// defaults. A read that could not be built leaves Read1 or Read2 null.
        /// </summary>
        public PlateHit(LprHitEvent source)
        {
            // Read1 and Read2 can fail if the fields are null
            TryGetReads(source, out PlateRead read1, out PlateRead read2);

            // Only pass valid reads
            if (read1 != null)
            {
                Read1 = read1;
            }

            if (read2 != null)
            {
                Read2 = read2;
            }

            Id = source.Id;
            SourceId = source.SourceEntity;
            Timestamp = source.Timestamp;

            Attributes = PlateResultItem.ExtractMetadataValues(source.AttributesXml);

            // HitType can fail if the value is invalid
            try
            {
                // Parses the name to the enum and stores its number, so "Permit" becomes 2. An
                // unknown or null name is written to the console and HitType stays 0, the Hotlist
                // value.
                HitType = Convert.ToInt32(Enum.Parse(typeof(HitType), source.HitType));
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }

            RuleId = source.LprRuleId;

            // DefaultColor can fail if the value is malformed or missing
            var defaultColor = source.DefaultColor;
            if (!string.IsNullOrEmpty(defaultColor))
            {
                Color = ParseColor(defaultColor);
            }
        }

        public PlateHit(PlateResultItem item)
        {
            Id = item.Id;
            HitType = item.HitType;
            SourceId = item.SourceId;
            PatrollerId = item.PatrollerId;
            Timestamp = item.Timestamp;
            RuleId = item.RuleId;
            UnitName = item.UnitName;
            PatrollerName = item.PatrollerName;
            // A missing attribute dictionary becomes an empty one here.
            Attributes = item.Attributes ?? new Dictionary<string, string>();

            // Swaps only when both reads exist, Read2 has a plate and Read2 is older. Read1 at t=5
            // with Read2 at t=2 ends up as Read1 t=2 and Read2 t=5; equal timestamps keep the
            // given order.
            if (item.Read1 != null && item.Read2 != null && !string.IsNullOrEmpty(item.Read2.Plate) && (item.Read2.Timestamp < item.Read1.Timestamp))
            {
                Read1 = item.Read2;
                Read2 = item.Read1;
            }
            else
            {
                Read1 = item.Read1;
                Read2 = item.Read2;
            }
        }

        public Color Color
        {
            get { return _color; }
            set { SetProperty(ref _color, value); }
        }

        public int HitType
        {
            get { return _hitType; }
            set { SetProperty(ref _hitType, value); }
        }

        public Guid Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public PlateRead Read1
        {
            get { return _read1; }
            set { SetProperty(ref _read1, value); }
        }

        public PlateRead Read2
        {
            get { return _read2; }
            set { SetProperty(ref _read2, value); }
        }

        public Guid RuleId
        {
            get { return _ruleId; }
            set { SetProperty(ref _ruleId, value); }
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

        /// <summary>
        /// Optional additional information that are in the LPR Hit message attribute
        /// </summary>
        public IDictionary<string, string> Attributes
        {
            get { return _attributes; }
            set { SetProperty(ref _attributes, value); }
        }

        /// <summary>
        /// Each read is attempted on its own: a failure leaves that read null without stopping the
        /// other, and the result is false if either construction threw.
        /// </summary>
        private bool TryGetReads(LprHitEvent source, out PlateRead read1, out PlateRead read2)
        {
            // Treat the 2 reads as a group. Either both pass or both fail
            bool passed = true;
            read1 = null;
            read2 = null;

            try
            {
                // If the fields are missing, an exception will be thrown
                if (source.HasField(nameof(source.Read1)))
                {
                    read1 = new PlateRead(source.Read1);
                }
            }
            catch (NullReferenceException exception)
            {
                // Only NullReferenceException is caught, as when the nested read is null and the
                // PlateRead constructor dereferences it. Any other exception leaves the PlateHit
                // constructor.
                passed = false;
                Application.Current.Trace("Warning", "Unable to load Read1", exception, this);
            }

            try
            {
                // If the fields are missing, an exception will be thrown
                if (source.HasField(nameof(source.Read2)))
                {
                    read2 = new PlateRead(source.Read2);
                }
            }
            catch (NullReferenceException exception)
            {
                passed = false;
                Application.Current.Trace("Warning", "Unable to load Read2", exception, this);
            }

            return passed;
        }

        /// <summary>
        /// Gets the textual representation of the notification suitable for display.
        /// </summary>
        /// <returns>Textual representation of the notification.</returns>
        public override string ToString()
        {
            // HitType is printed as its integer, as in "PlateHit: 2 (Unit A)". UnitName is null
            // for event-built hits, giving "PlateHit: 2 ()".
            return string.Format("PlateHit: {0} ({1})", HitType, UnitName);
        }

        /// <summary>
        /// Unparsable colour text is traced and yields Color.Default, replacing the initial red.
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
