using System;
using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Correlation.Common
{
    /// <summary>
    /// A gunshot alert as a row of the gunshot report gives it, one column per member.
    /// </summary>
    public sealed class Gunshot : IGunshot
    {
        public long Id { get; set; }

        public GeoCoordinate Location => new GeoCoordinate(Latitude, Longitude);

        public int Priority { get; set; }

        public Guid SourceRole { get; set; }

        public DateTime Timestamp { get; set; }

        public string Address { get; set; }

        public string Beat { get; set; }

        public string District { get; set; }

        public bool IsActive { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Name { get; set; }

        public int RoundsCount { get; set; }

        public string ShooterDirection { get; set; }

        public int ShootersCount { get; set; }
    }
}
