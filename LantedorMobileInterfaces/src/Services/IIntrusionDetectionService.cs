/*
 * Registers map objects asynchronously as a set and unregisters them synchronously one at a time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IIntrusionDetectionService
    {
        Task RegisterMapObjects(IEnumerable<IMapObject> allMapObjects);
        void UnregisterMapObject(IMapObject mapObject);
    }
}
