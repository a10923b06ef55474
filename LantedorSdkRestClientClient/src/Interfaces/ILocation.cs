/*
 * A field object holding a free-text address and a position given as altitude, latitude and
 * longitude doubles, none of which carry Field attributes.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    [GeneratedInterface(ClassBase = typeof(FieldObject))]
    public interface ILocation : IFieldObject
    {
        #region Properties 
        string Address { get; set; }

        double Altitude { get; set; }

        double Latitude { get; set; }

        double Longitude { get; set; }
        #endregion
    }
}
