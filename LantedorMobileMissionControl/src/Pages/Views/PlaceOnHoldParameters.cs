using System;
using Lantedor.Mobile.Core.Navigation;

namespace Lantedor.Mobile.MissionControl.Pages.Views
{
    /// <summary>
    /// The incident the place on hold page serves.
    /// </summary>
    public class PlaceOnHoldParameters : NavigationParameters
    {
        public PlaceOnHoldParameters(Guid incidentId) : base()
        {
            IncidentId = incidentId;
        }

        public Guid IncidentId { get; }
    }
}
