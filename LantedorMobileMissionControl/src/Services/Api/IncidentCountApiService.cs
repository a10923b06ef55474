/*
 * Keeps ItemCount equal to the server's total of New-state incidents for which the user is a
 * recipient. The count is refreshed in the background at construction when already logged on, on
 * each Connected event, and when an incident is created, its recipients are altered or its state
 * changes. Each refresh asks for one item and reads only the reported total. Dispose detaches the
 * Connected handler and the event subscription.
 */
using System;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.Exceptions;
using Xamarin.Forms;
using static Lantedor.Mobile.Core.ApplicationExtensions;

namespace Lantedor.Mobile.MissionControl.Services.Api
{
    using System.Diagnostics.CodeAnalysis;
    using Lantedor.Workspace.Pages;
    using Lantedor.Mobile.Core.Services;

    internal class IncidentCountApiService : ApiServiceBase, IPageCountProvider, IIncidentCountApiService
    {
        private readonly IIncidentEventsReceiver _incidentEventsReceiver;
        private IDisposable _incidentEventObserver;
        public int ItemCount { get; private set; }
        protected override string Endpoint => "v2/Incidents";

        public IncidentCountApiService(IWorkspaceSecurityCenterClient scClient,
            IIncidentEventsReceiver incidentEventsReceiver, IToastMessageService toastMessageService)
            : base(scClient, toastMessageService)
        {
            if (ScClient.IsLoggedOn)
            {
                // Runs on the thread pool so construction does not wait for the request.
                Task.Run(SetCount);
            }

            ScClient.Connected += OnConnected;
            _incidentEventsReceiver = incidentEventsReceiver;
            if (_incidentEventsReceiver != null)
            {
                // Only the three listed event types trigger a refresh. Each refresh is
                // fire-and-forget with its exceptions traced, so overlapping refreshes can run at
                // once, and the last to finish sets ItemCount.
                _incidentEventObserver = Observable.FromEventPattern<IncidentEvent>(
                        incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived += incidentEventHandler,
                        incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived -= incidentEventHandler)
                    .Select(args => args.EventArgs)
                    .Where<IncidentEvent>(incidentEvent =>
                        incidentEvent is IncidentCreatedEvent || incidentEvent is RecipientAlteredEvent ||
                        incidentEvent is StateChangedEvent)
                    .Subscribe(_ => SetCount().OnException(e =>
                    {
                        Application.Current.Trace("An exception has occurred while setting incidentCount", e);
                    }).FireAndForget());
            }
        }

        private void OnConnected(object sender, ConnectedEventArgs e)
        {
            SetCount()
                .OnException(c => { Application.Current.Trace("An exception has occurred while setting incidentCount", c); })
                .FireAndForget();
        }

        private async Task SetCount()
        {
            var url = $"{Endpoint}?stateIds={StateGuids.New}";
            // limit=1 keeps the payload small, since only TotalResultsCount is read.
            url += $"&offset=0&limit=1&isRecipient=True";
            try
            {
                var response = await BuildAndExecuteRequest("GET", url, silent: true);
                var incidentsResults = response?.Body != null ? DeserializeObject<ListResult<Incident>>(response.Body) : null;
                // A failed or unparsable reply sets the count to 0.
                ItemCount = incidentsResults?.TotalResultsCount ?? 0;
            }
            catch (MCLicenseExceededException ex)
            {
                // A 460 reply to this GET throws from BuildAndExecuteRequest. It is logged here,
                // and ItemCount keeps its previous value.
                Application.Current.Trace("Error", "Unable to update incident count in the side menu", ex);
            }
        }

        public void Dispose()
        {
            ScClient.Connected -= OnConnected;
            _incidentEventObserver?.Dispose();
        }
    }
}
