/*
 * Disposable event service that raises Preprocess and asynchronously filters cached EventBase
 * items with a caller-supplied predicate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Client.Event;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IEventService : IDisposable
    {
        event EventHandler<PreprocessEventArgs> Preprocess;

        Task<IEnumerable<EventBase>> QueryCacheAsync(Func<EventBase, bool> predicate);
    }
}
