/*
 * Reports the active video client count and whether a client is available for a PlayerId.
 */
using Lantedor.Mobile.Video.Data;

namespace Lantedor.Mobile.Video.Interfaces {
    internal interface IVideoClientService {
        int ActiveVideoClientsCount { get; }
        bool IsClientAvailable(PlayerId videoClientId);
    }
}
