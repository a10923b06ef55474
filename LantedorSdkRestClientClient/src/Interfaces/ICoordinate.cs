/*
 * Describes a geographic point by latitude and longitude, with an altitude that may be left unset.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICoordinate : IFieldObject
	{
		#region Properties
		double Latitude { get; set; }
        double Longitude { get; set; }
        double? Altitude { get; set; }
        #endregion
	}
}
