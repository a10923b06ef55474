/*
 * Contract for a disposable source of incident items. It is set up with Initialize, loads pages
 * with FetchFirst and FetchNext (25 by default) into the observable Incidents collection, and
 * raises events when incidents are added, removed or relocated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.MissionControl.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Data;

namespace Lantedor.Mobile.MissionControl.Pages
{
    public interface IIncidentProvider : IDisposable
    {
        Task Initialize(bool singleMode = false);
        Task FetchFirst(int n = 25);
        Task FetchNext(int n = 25);
        Task<IList<IncidentItem>> GetAll();
        Task<IncidentItem> Get(Guid incident);
        bool AllIncidentsLoaded { get; }
        ObservableRangeCollection<IncidentItem> Incidents { get; }
        event EventHandler<IncidentItem> IncidentAdded;
        event EventHandler<Guid> IncidentRemoved;
        event EventHandler<IncidentItem> IncidentLocationUpdated;
    }
}
