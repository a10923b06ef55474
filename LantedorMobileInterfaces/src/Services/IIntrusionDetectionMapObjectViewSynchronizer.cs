/*
 * Disposable tracker that asynchronously starts tracking one or many IMapObject instances and
 * stops tracking one or all of them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IIntrusionDetectionMapObjectViewSynchronizer : IDisposable
    {
        Task KeepTrackOfAsync(IEnumerable<IMapObject> mapObjects);
        Task KeepTrackOfAsync(IMapObject mapObject);
        Task StopKeepingTrackOfAsync(IMapObject mapObject);
        Task StopKeepingTrackOfAllAsync();
    }
}
