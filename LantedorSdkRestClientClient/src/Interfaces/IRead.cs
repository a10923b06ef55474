namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;

    /// <summary>
    /// Interface that works as a placeholder to include client side and server side code.
    /// </summary>
    public interface IRead : IReportInstanceResult
    {
        /// <summary>
        /// Gets or sets guid id of a read.
        /// </summary>
        Guid ReadId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the user.
        /// </summary>
        Guid UserId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the unit.
        /// </summary>
        Guid UnitId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the patroller.
        /// </summary>
        Guid PatrollerId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the zone.
        /// </summary>
        Guid ZoneId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the lot.
        /// </summary>
        Guid LotId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the permit category.
        /// </summary>
        Guid PermitCategoryId { get; set; }

        /// <summary>
        /// Gets or sets guid id of the LPR camera that detected the read.
        /// </summary>
        Guid LprCameraDeviceId { get; set; }

        /// <summary>
        /// Gets or sets timestamp of the read.
        /// </summary>
        DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets date and time of the read in Coordinated Universal Time (UTC).
        /// </summary>
        DateTime TimestampUtc { get; set; }

        /// <summary>
        /// Gets or sets timestamp imported from the source of the read.
        /// </summary>
        DateTime TimestampImported { get; set; }

        /// <summary>
        /// Gets or sets date and time imported from the source of the read in UTC format.
        /// </summary>
        DateTime TimestampUtcImported { get; set; }

        /// <summary>
        /// Gets or sets guolocation using the time zone id.
        /// </summary>
        string TimeZoneId { get; set; }

        /// <summary>
        /// Gets or sets license plate.
        /// </summary>
        string Plate { get; set; }

        /// <summary>
        /// Gets or sets license plate's state.
        /// </summary>
        string PlateState { get; set; }

        /// <summary>
        /// Gets or sets geolocation using map type.
        /// </summary>
        int MapType { get; set; }

        /// <summary>
        /// Gets or sets geolocation using X Coordinate.
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// Gets or sets geolocation using Y Coordinate.
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// Gets or sets geolocation using street.
        /// </summary>
        string Street { get; set; }

        /// <summary>
        /// Gets or sets geolocation using civic number.
        /// </summary>
        int CivicNumber { get; set; }

        /// <summary>
        /// Gets or sets heading of a read.
        /// </summary>
        double UnitHeading { get; set; }

        /// <summary>
        /// Gets or sets speed of a read.
        /// </summary>
        double UnitSpeed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read is manual.
        /// </summary>
        bool IsManualRead { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read is a hit.
        /// </summary>
        bool IsHit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read is processed.
        /// </summary>
        int ProcessedFlag { get; set; }

        /// <summary>
        /// Gets or sets license plate image.
        /// </summary>
        string LprImage { get; set; }

        /// <summary>
        /// Gets or sets license plate thumbnail image.
        /// </summary>
        string LprThumbnailImage { get; set; }

        /// <summary>
        /// Gets or sets overview image of plate.
        /// </summary>
        string ContextImage { get; set; }

        /// <summary>
        /// Gets or sets overview thumbnail image of plate.
        /// </summary>
        string ContextThumbnailImage { get; set; }

        /// <summary>
        /// Gets or sets image of wheel or plate.
        /// </summary>
        string OverviewOrTireImage { get; set; }

        /// <summary>
        /// Gets or sets visible thumbnail image of wheel or plate.
        /// </summary>
        string OverviewOrTireThumbnailImage { get; set; }

        /// <summary>
        /// Gets or sets index of license plate read.
        /// </summary>
        short InventoryIndex { get; set; }

        /// <summary>
        /// Gets or sets duration of time elapsed for a read.
        /// </summary>
        int TimeSpanParked { get; set; }

        /// <summary>
        /// Gets or sets watermark of a read.
        /// </summary>
        string Watermark { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read is protected.
        /// </summary>
        bool IsProtected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read has a valid watermark.
        /// </summary>
        bool HasValidWatermark { get; set; }

        /// <summary>
        /// Gets or sets the UTC timestamp for archoved image.
        /// </summary>
        DateTime OffloadTimestampUtc { get; set; }

        /// <summary>
        /// Gets or sets attribute of LPR read for the patrols.
        /// </summary>
        string AttributesXml { get; set; }

        /// <summary>
        /// Gets or sets formated geoloaction address.
        /// </summary>
        string FormattedAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the read is edited.
        /// </summary>
        bool IsEditedRead { get; set; }

        /// <summary>
        /// Gets or sets the UTC timestamp when the image protection is expired.
        /// </summary>
        DateTime ProtectionExpirationUtc { get; set; }

        /// <summary>
        /// Gets or sets the images watermark of a read.
        /// </summary>
        string ImagesWatermark { get; set; }
    }
}
