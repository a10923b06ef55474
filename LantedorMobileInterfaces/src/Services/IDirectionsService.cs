/*
 * Asynchronously gets Directions between origin and destination GeoCoordinates.
 */
using System.Threading.Tasks;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IDirectionsService
    {
        Task<Directions> GetDirectionsAsync(GeoCoordinate origin, GeoCoordinate destination);
    }
}
