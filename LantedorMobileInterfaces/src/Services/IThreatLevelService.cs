/*
 * Threat level store with property-change notifications. It holds an observable collection of
 * levels, the selected level, the last refresh time and a refreshing flag. Refresh and activation
 * by id run asynchronously and return success, and a Refreshed event is raised.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using System.ComponentModel;

namespace Lantedor.Mobile.Interfaces.Services
{
    public interface IThreatLevelService : INotifyPropertyChanged
    {
        event EventHandler Refreshed;

        ObservableCollection<ThreatLevelModel> ThreatLevels { get; }
        ThreatLevelModel SelectedThreatLevel { get; }
        DateTime LastRefreshed { get; }
        bool IsRefreshing { get; }

        Task<bool> RefreshAsync();
        Task<bool> SetActiveThreatLevelAsync(Guid threatLevelId);
    }
}
