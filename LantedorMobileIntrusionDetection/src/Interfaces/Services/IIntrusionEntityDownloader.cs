/*
 * Contract for fetching entities by ID asynchronously, either one at a time or as a batch.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lantedor.Mobile.IntrusionDetection.Interfaces.Services
{
    public interface IIntrusionEntityDownloader
    {
        Task<IEnumerable<IEntity>> GetEntitiesAsync(IEnumerable<Guid> entityIds);

        Task<IEntity> GetEntityAsync(Guid entityId);
    }
}
