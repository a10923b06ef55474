using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Stream event source
    /// </summary>
    public interface IStreamEventSource : IEventSource
    {
        /// <summary>
        /// Should we connect the streamer
        /// </summary>
        bool ConnectStreamer { get; set; }

        /// <summary>
        /// Type of streamer
        /// </summary>
        RestConnection.StreamerType StreamerType { get; set; }


        /// <summary>
        /// Set filter for signalR
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        Task<Guid> SetSignalRFilterAsync(EventFilter filter);

        /// <summary>
        /// Add filter to signalr current filters
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        Task<Guid> AddToSignalRFilterAsync(EventFilter filter);

        /// <summary>
        /// Remove one filter from the list of filters
        /// </summary>
        /// <param name="filterId"></param>
        /// <returns></returns>
        Task RemoveFromSignalRFilterAsync(Guid filterId);

        /// <summary>
        /// Remove filter from the list of filters
        /// </summary>
        /// <param name="filterIds"></param>
        /// <returns></returns>
        Task RemoveFromSignalRFilterAsync(IEnumerable<Guid> filterIds);
    }
}
