/*
 * A timezone event for a single plate read. It combines the plate text and state, vehicle make,
 * speed and heading doubles, and device, unit and patroller Guids. It also holds thumbnail images
 * as strings and flags for manual, edited, hit, protected and real-time reads.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILprReadEvent : ITimezoneEvent
    {
        #region Properties 
        string AttributesXml { get; set; }

        string ContextThumbnailImage { get; set; }

        string DefaultColor { get; set; }

        Guid DeviceId { get; set; }

        bool EditedRead { get; set; }

        double Heading { get; set; }

        Guid Id { get; set; }

        bool IsHit { get; set; }

        bool IsProtected { get; set; }

        bool IsRealTime { get; set; }

        /// <summary>
        /// LocationValue nests an ILocation, so the address and altitude come together with
        /// latitude and longitude in one object.
        /// </summary>
        ILocation LocationValue { get; set; }

        string LprThumbnailImage { get; set; }

        bool ManualRead { get; set; }

        Guid PatrollerId { get; set; }

        string Plate { get; set; }

        string PlateState { get; set; }

        double Speed { get; set; }

        Guid UnitId { get; set; }

        string VehicleMake { get; set; }
        #endregion
    }
}
