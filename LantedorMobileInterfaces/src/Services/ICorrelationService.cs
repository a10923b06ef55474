/*
 * Correlation service that is also an IRegistrationService and IDisposable. It exposes active
 * stateful datums, a default radius and time range, readiness and per-datum-type state. It raises
 * events for datum updates, received events and initial query completion, and answers location,
 * text or key-based queries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Plugins.Correlation.DatumVisualization;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface ICorrelationService : IRegistrationService, IDisposable
    {        
        IList<StatefulDatum> ActiveDatums { get; }
        Distance CorrelationRadius { get; }
        TimeSpan CorrelationTimeRange { get; }
        bool IsReady { get; }
        IDictionary<DatumTypeKey, StateManagement> States { get; }

        event EventHandler<DatumUpdatedEventArgs> DatumUpdated;
        event EventHandler<DatumEventReceivedEventArgs> EventReceived;
        event EventHandler<InitialQueryCompletedEventArgs> InitialQueryCompleted;

        /// <summary>
        /// Descriptor lookup uses DatumTypeKey, the same key type as States.
        /// </summary>
        DatumDescriptor GetDescriptor(DatumTypeKey key);
        /// <summary>
        /// This overload omits radius and time range; CorrelationRadius and CorrelationTimeRange
        /// hold values of the types the longer overload accepts.
        /// </summary>
        Task<IList<CorrelatedDatum>> QueryAsync(GeoCoordinate location, string textSearch = null, int? maxResults = null);
        Task<IList<CorrelatedDatum>> QueryAsync(GeoCoordinate location, Distance radius, TimeSpan timeRange, string textSearch = null, int? maxResults = null);
        Task<IList<CorrelatedDatum>> QueryAsync(List<DatumKey> keys);
    }
}
