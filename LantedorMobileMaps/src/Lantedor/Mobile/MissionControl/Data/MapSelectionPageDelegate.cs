/*
 * Builds the item source for a map selection page. The entity ids offered come from the map
 * objects' links and extra ids, and incidents found among the same map objects are added to the
 * first page of each listing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.Windows.Controls.DataTemplates;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Data
{
    public class MapSelectionPageDelegate : Windows.Controls.Data.EntitiesSelectionPageDelegate
    {
        private IList<Sdk.Rest.Client.Client.Interfaces.IMapObject> _selectableMapObjects;
        /// <summary>
        /// Starting at int.MaxValue means the very first query always counts as the first page.
        /// </summary>
        private int _lastQueriedPage = int.MaxValue;

        public override DataTemplateSelector ItemTemplateSelector => new MapSelectionPageDataTemplateSelector();

        /// <summary>
        /// Only map objects that have a Link contribute ids, and Union drops any ids that appear
        /// twice across the two lists.
        /// </summary>
        public MapSelectionPageDelegate(
            IList<Sdk.Rest.Client.Client.Interfaces.IMapObject> selectableMapObjects, 
            IList<Guid> extraAvailableItems, 
            IList<object> initialSelection,
            IList<Type> multiSelectionType = null) 
            : base((from s in selectableMapObjects where s.Link.HasValue select s.Link.Value)
                    .Union(extraAvailableItems).ToArray(), initialSelection, multiSelectionType)
        {
            _selectableMapObjects = selectableMapObjects;
        }

        /// <summary>
        /// Incident matching is case-insensitive on either the name or the display id, and an empty
        /// search matches every incident. For example, after pages 0, 1 and 2, a new query for page
        /// 0 gives 0 &lt;= 2, so the incidents are appended again.
        /// </summary>
        public override async Task<IList<Interfaces.Data.IElementView>> Query(int page, string searchQuery, int pageSize)
        {
            var elementViews = await base.Query(page, searchQuery, pageSize);
            // A page index that does not grow starts a new listing; incidents are added only there.
            var isFirstPage = page <= _lastQueriedPage;
            _lastQueriedPage = page;
            if (isFirstPage)
            foreach (var incidentMapObject in _selectableMapObjects.OfType<Interfaces.Maps.IMcIncidentMapObject>().Where(i =>
                    (String.IsNullOrEmpty(searchQuery) || i.Incident.Name.IndexOf(searchQuery, StringComparison.OrdinalIgnoreCase) >= 0
                     || i.Incident.DisplayId.IndexOf(searchQuery, StringComparison.OrdinalIgnoreCase) >= 0)))
            {
                // An incident view starts out selected only when InitialSelection is an incident
                // map object with the same GuidValue.
                elementViews.Add(new Maps.Data.IncidentSelectionView(incidentMapObject.Incident,
                    InitialSelection is Interfaces.Maps.IMcIncidentMapObject mo &&
                    (mo).GuidValue == incidentMapObject.GuidValue));
            }
            // Clearing InitialSelection after every query means it is applied only to the first
            // listing.
            InitialSelection = null;
            return elementViews;
        }
    }
}
