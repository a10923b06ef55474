/*
 * Receives map content changes: adding and removing object views one at a time or in batches,
 * drawing routes, clearing, placing a search pin, and asynchronously selecting, unselecting and
 * taking a snapshot returned as a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.Components.Maps;

namespace Lantedor.Mobile.Windows.Controls.Maps
{
    public interface IMapListener
    {
        void Add(IMapObjectView view);
        void Add(IEnumerable<IMapObjectView> views);
        void AddRoute(IList<GeoCoordinate> points);

        void Clear();

        void Remove(IMapObjectView view);
        void Remove(IEnumerable<IMapObjectView> views);

        void SetSearchPin(SearchPinInfo searchPinInfo);
        void ClearSearchPin();

        Task Select(IMapObject mapObject);
        Task Unselect(IMapObject mapObject);
        Task<string> TakeSnapshot();
    }
}
