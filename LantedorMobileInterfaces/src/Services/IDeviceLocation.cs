/*
 * Asynchronously returns the device position as a GeoCoordinate.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IDeviceLocation
    {
        Task<GeoCoordinate> GetGeoCoordinateAsync();
    }
}
