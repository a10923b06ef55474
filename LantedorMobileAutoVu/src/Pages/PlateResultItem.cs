using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Pages
{
    /// <summary>
    /// PlateResultItem
    /// </summary>
    public sealed class PlateResultItem : Bindable
    {
        /// <summary>
        /// Raw thumbnail bytes are decoded from Base64 at construction, but ImageSources are built
        /// lazily on first read and then cached.
        /// </summary>
        private byte[] _rawContextThumbnailImage;
        private byte[] _rawLprThumbnailImage;
        private ImageSource _contextThumbnailImage;
        private ImageSource _lprThumbnailImage;

        private Color _ruleColor;
        private string _ruleName;

        /// <summary>
        /// The address location
        /// </summary>
        public string Address { get; private set; }

        public IDictionary<string, string> Attributes { get; private set; }

        public ImageSource ContextThumbnailImage
        {
            get
            {
                // Cached after the first success; if the raw bytes are null the property stays
                // null.
                if (_contextThumbnailImage == null && _rawContextThumbnailImage != null)
                {
                    try
                    {
                        // The factory opens a new MemoryStream over the same bytes each time the
                        // image source requests a stream.
                        _contextThumbnailImage = ImageSource.FromStream(() => new MemoryStream(_rawContextThumbnailImage));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                return _contextThumbnailImage;
            }
        }

        /// <summary>
        /// List of type defined in attributes
        /// </summary>
        public int HitType { get; private set; }

        /// <summary>
        /// The unique identifier of the read or hit.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// True if is a hit entity or false if it is a plate read.
        /// </summary>
        public bool IsHit { get; private set; }

        /// <summary>
        /// The manual width of the information section.
        /// </summary>
        public double ItemWidth { get; internal set; }

        /// <summary>
        /// The latitude and longitude of the GPS location when the read happened.
        /// </summary>
        public GeoCoordinate Location { get; private set; }

        /// <summary>
        /// The LPN/LPR of the plate.
        /// </summary>
        public string Plate { get; private set; }

        /// <summary>
        /// The state/jurisdiction of the plate.
        /// </summary>
        public string PlateState { get; private set; }

        public ImageSource LprThumbnailImage
        {
            get
            {
                if (_lprThumbnailImage == null && _rawLprThumbnailImage != null)
                {
                    try
                    {
                        _lprThumbnailImage = ImageSource.FromStream(() => new MemoryStream(_rawLprThumbnailImage));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                return _lprThumbnailImage;
            }
        }

        /// <summary>
        /// The rule Id.
        /// </summary>
        public Guid RuleId { get; private set; }

        /// <summary>
        /// The sourceId is the camera from which the read was produced from.
        /// </summary>
        public Guid SourceId { get; private set; }

        /// <summary>
        /// The patroller the car was deployed on when it recorded the read.
        /// </summary>
        public Guid PatrollerId { get; private set; }

        /// <summary>
        /// Set from the caller, not from the read or hit data.
        /// </summary>
        public string UnitName { get; private set; }

        /// <summary>
        /// The name of the patroller.
        /// </summary>
        public string PatrollerName { get; private set; }

        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// True if the read was manually done (a user actually typed it in) or, false if it is a real ALPR read.
        /// </summary>
        public bool IsManualRead { get; private set; }

        /// <summary>
        /// Represents the color of the rule(s) used to produce the hit
        /// </summary>
        public Color RuleColor { get => _ruleColor; set => SetProperty(ref _ruleColor, value); }

        /// <summary>
        /// Represents the list of rules name used to produce the hit
        /// </summary>
        public string RuleName { get => _ruleName; set => SetProperty(ref _ruleName, value); }

        /// <summary>
        /// If this read is a hit, this should hold the first likeness.
        /// </summary>
        public PlateRead Read1 { get; private set; }

        /// <summary>
        /// If this read is a hit, this should hold the second likeness. If this read is not a hit this will be null.
        /// </summary>
        public PlateRead Read2 { get; private set; }

        /// <summary>
        /// Used only by FillReads to build the per-read items through object initializers.
        /// </summary>
        private PlateResultItem() { }
        /// <summary>
        /// Name attributes are matched case-sensitively, so "Name" is tried first and "name"
        /// second.
        /// </summary>
        private static readonly XName XNameAttribute = XName.Get("Name");

        /// <summary>
        /// Setup with read data
        /// </summary>
        /// <param name="read"></param>
        /// <param name="patrollerName"></param>
        /// <param name="unitName"></param>
        public PlateResultItem(IRead read, string patrollerName, string unitName)
        {
            // Rules color defaults to transparent until a caller sets it.
            RuleColor = Color.Transparent;
            Id = read.ReadId;
            SourceId = read.LprCameraDeviceId;
            PatrollerId = read.PatrollerId;
            IsHit = false;
            Plate = read.Plate;
            PlateState = read.PlateState;
            Timestamp = read.TimestampUtc;
            // GeoCoordinate takes latitude first, so the read's Y goes before X.
            Location = new GeoCoordinate(read.Y, read.X);
            PatrollerName = patrollerName;
            UnitName = unitName;
            IsManualRead = read.IsManualRead;

            // A formatted address takes precedence; otherwise the civic number and street are
            // joined, e.g. 120 and "Main St" give "120 Main St". With neither, Address stays null.
            if (!string.IsNullOrEmpty(read.FormattedAddress))
            {
                Address = read.FormattedAddress;
            }
            else if (read.CivicNumber != 0 && !string.IsNullOrEmpty(read.Street))
            {
                Address = $"{read.CivicNumber} {read.Street}";
            }

            string attributesXml = read.AttributesXml;
            // Attributes stays null, not empty, when the read carries no XML.
            if (!string.IsNullOrEmpty(attributesXml))
            {
                Attributes = ExtractMetadataValues(attributesXml);
            }

            if (!string.IsNullOrEmpty(read.ContextThumbnailImage))
            {
                // Convert.FromBase64String throws FormatException on malformed input, and this
                // happens in the constructor, outside the getter's try/catch.
                _rawContextThumbnailImage = Convert.FromBase64String(read.ContextThumbnailImage);
            }

            if (!string.IsNullOrEmpty(read.LprThumbnailImage))
            {
                _rawLprThumbnailImage = Convert.FromBase64String(read.LprThumbnailImage);
            }
        }

        /// <summary>
        /// Setup with hit data, also fill Read1 and Read2
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="patrollerName"></param>
        /// <param name="unitName"></param>
        public PlateResultItem(IHit hit, string patrollerName, string unitName)
        {
            RuleColor = Color.Transparent;
            Id = hit.HitId;
            // A hit takes its source, plate, time and thumbnails from its first read; PatrollerId
            // and Location are left at their defaults.
            SourceId = hit.Read1LprCameraDeviceId;
            IsHit = true;
            HitType = hit.HitType;
            Plate = hit.Read1Plate;
            PlateState = hit.Read1PlateState;
            Timestamp = hit.Read1TimestampUtc;
            RuleId = hit.LprRuleId;
            IsManualRead = hit.Read1IsManualRead;

            // Address falls back in order: Read1 formatted, Read2 formatted, Read1 civic and
            // street, then Read2 civic and street.
            if (!string.IsNullOrEmpty(hit.Read1FormattedAddress))
            {
                Address = hit.Read1FormattedAddress;
            }
            else if (!string.IsNullOrEmpty(hit.Read2FormattedAddress))
            {
                Address = hit.Read2FormattedAddress;
            }
            else if (hit.Read1CivicNumber != 0 && !string.IsNullOrEmpty(hit.Read1Street))
            {
                Address = $"{hit.Read1CivicNumber} {hit.Read1Street}";
            }
            else if (hit.Read2CivicNumber != 0 && !string.IsNullOrEmpty(hit.Read2Street))
            {
                Address = $"{hit.Read2CivicNumber} {hit.Read2Street}";
            }

            string attributesXml = hit.AttributesXml;
            if (!string.IsNullOrEmpty(attributesXml))
            {
                Attributes = ExtractMetadataValues(attributesXml);
            }

            if (!string.IsNullOrEmpty(hit.Read1ContextThumbnailImage))
            {
                _rawContextThumbnailImage = Convert.FromBase64String(hit.Read1ContextThumbnailImage);
            }

            // Only null is checked here, so an empty string reaches Convert.FromBase64String.
            if (hit.Read1LprThumbnailImage != null)
            {
                _rawLprThumbnailImage = Convert.FromBase64String(hit.Read1LprThumbnailImage);
            }

            // The names are set before FillReads, which copies them into both per-read items.
            PatrollerName = patrollerName;
            UnitName = unitName;
            FillReads(hit);
        }

        /// <summary>
        /// Extracts the information out of the XML file and adds in this object
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ExtractMetadataValues(string xml)
        {
            // Returns an empty dictionary for null or empty input, never null.
            var attributes = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(xml))
            {
                return attributes;
            }

            XElement root;
            // DTDs are prohibited and no resolver is set, so the document cannot pull in external
            // entities; whitespace-only nodes are dropped.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                // Malformed XML throws from XElement.Load and is not caught here.
                root = XElement.Load(reader);
            }

            // Only direct children of the root are read; nested elements contribute through the
            // element's concatenated Value text.
            foreach (XElement element in root.Elements())
            {
                // If no Name attribute is found, try ONE MORE time to get name instead
                XAttribute nameAttribute = element.Attribute(XNameAttribute);
                if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value))
                {
                    nameAttribute = element.Attribute(XName.Get("name"));
                    if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value))
                    {
                        // After the second try, if we refound no name attribute, stop this trial
                        continue;
                    }
                }

                string attr = nameAttribute.Value;
                // On duplicate names the first element wins and later ones are ignored.
                if (!attributes.ContainsKey(attr))
                {
                    attributes.Add(attr, element.Value);
                }
            }

            return attributes;
        }

        private void FillReads(IHit hit)
        {
            // Read1 is built through a private PlateResultItem so the Address, Attributes and
            // thumbnail logic can be reused before wrapping it in PlateRead.
            PlateResultItem plateRead = new()
            {
                Id = hit.Read1Id,
                SourceId = hit.Read1LprCameraDeviceId,
                PatrollerId = hit.Read1PatrollerId,
                Timestamp = hit.Read1TimestampUtc,
                Plate = hit.Read1Plate,
                PlateState = hit.Read1PlateState,
                Location = new GeoCoordinate(hit.Read1Y, hit.Read1X),
                UnitName = UnitName,
                PatrollerName = PatrollerName,
                IsManualRead = hit.Read1IsManualRead,

            };

            if (!string.IsNullOrEmpty(hit.Read1FormattedAddress))
            {
                plateRead.Address = hit.Read1FormattedAddress;
            }
            else if (hit.Read1CivicNumber != 0 && !string.IsNullOrEmpty(hit.Read1Street))
            {
                plateRead.Address = $"{hit.Read1CivicNumber} {hit.Read1Street}";
            }

            string attributesXml = hit.Read1AttributesXml;
            if (!string.IsNullOrEmpty(attributesXml))
            {
                plateRead.Attributes = ExtractMetadataValues(attributesXml);
            }

            if (!string.IsNullOrEmpty(hit.Read1ContextThumbnailImage))
            {
                plateRead._rawContextThumbnailImage = Convert.FromBase64String(hit.Read1ContextThumbnailImage);
            }

            if (hit.Read1LprThumbnailImage != null)
            {
                plateRead._rawLprThumbnailImage = Convert.FromBase64String(hit.Read1LprThumbnailImage);
            }

            Read1 = new PlateRead(plateRead);

            // Read2 repeats the Read1 steps with the second read's fields.
            plateRead = new PlateResultItem
            {
                Id = hit.Read2Id,
                SourceId = hit.Read2LprCameraDeviceId,
                PatrollerId = hit.Read2PatrollerId,
                Timestamp = hit.Read2TimestampUtc,
                Plate = hit.Read2Plate,
                PlateState = hit.Read2PlateState,
                Location = new GeoCoordinate(hit.Read2Y, hit.Read2X),
                UnitName = UnitName,
                PatrollerName = PatrollerName,
                IsManualRead = hit.Read2IsManualRead,
            };

            if (!string.IsNullOrEmpty(hit.Read2FormattedAddress))
            {
                plateRead.Address = hit.Read2FormattedAddress;
            }
            else if (hit.Read2CivicNumber != 0 && !string.IsNullOrEmpty(hit.Read2Street))
            {
                plateRead.Address = $"{hit.Read2CivicNumber} {hit.Read2Street}";
            }

            attributesXml = hit.Read2AttributesXml;
            if (!string.IsNullOrEmpty(attributesXml))
            {
                plateRead.Attributes = ExtractMetadataValues(attributesXml);
            }

            if (!string.IsNullOrEmpty(hit.Read2ContextThumbnailImage))
            {
                plateRead._rawContextThumbnailImage = Convert.FromBase64String(hit.Read2ContextThumbnailImage);
            }

            if (hit.Read2LprThumbnailImage != null)
            {
                plateRead._rawLprThumbnailImage = Convert.FromBase64String(hit.Read2LprThumbnailImage);
            }

            Read2 = new PlateRead(plateRead);
        }

    }
}
