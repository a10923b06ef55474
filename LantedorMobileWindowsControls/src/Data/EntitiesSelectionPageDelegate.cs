/*
 * Supplies pages of selectable entities to a selection page. Each query is limited to the caller's
 * available entity ids and can be filtered by name. The results become EntitySelectionView rows,
 * all shown through one template. The initial selection marks rows as selected only on the first
 * query and is cleared after it. Entity types in the multi-selection filter produce rows flagged
 * as multi-selectable.
 */
using System;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Queries;
using Prism;
using System.Linq;
using System.Collections.Generic;

using Xamarin.Forms;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Windows.Controls.Data
{
    public class EntitiesSelectionPageDelegate : ElementSelectionPageDelegateBase
    {
        /// <summary>
        /// Null when no filter is given, in which case no row is multi-selectable.
        /// </summary>
        private List<Type> _multiSelectionTypeFilter;
        /// <summary>
        /// A new selector is created each time this property is read.
        /// </summary>
        public override DataTemplateSelector ItemTemplateSelector => new EntitySelectionTemplateSelector();

        public EntitiesSelectionPageDelegate(IList<Guid> availableEntities, IList<object> initialSelection, IList<Type> multiSelectionType = null)
        {
            AvailableSelection = availableEntities.ToList();
            // Copied so later changes to the caller's list do not affect which rows start
            // selected; a null list stays null.
            InitialSelection = initialSelection?.ToList()?? null;
            _multiSelectionTypeFilter = multiSelectionType?.ToList();
        }

        public override async Task<IList<IElementView>> Query(int page, string searchQuery, int pageSize)
        {
            EntityQuery query = new EntityQuery();
            // The client is resolved from the application container on every query.
            IWorkspaceSecurityCenterClient securityCenterClient = (IWorkspaceSecurityCenterClient)PrismApplicationBase.Current.Container.Resolve(typeof(IWorkspaceSecurityCenterClient));
            if (PagingEnabled)
            {
                query.PageSize = pageSize;
                query.Page = page;
            }
            query.Guids.AddRange(AvailableSelection);
            // A name search clears paging, so all matching entities among the available ids come
            // back in one result.
            if (!string.IsNullOrEmpty(searchQuery))
            {
                query.Name = searchQuery;
                query.Page = null;
                query.PageSize = null;
            }
            // Requests these extra fields on top of the defaults so the returned entities carry
            // them.
            query.Fields.AddRange(new List<string>
               {
                   "CameraSubType",
                   "ThumbnailId",
                   "RunningState",
                   "RecordingState",
                   "EncryptionEnabled",
                   "IsFederatedDirectory",
                   "FirstName",
                   "LastName",
                   
            });
            var result = await securityCenterClient.GetEntitiesAsync<Entity>(query);
            var elementViews = new List<IElementView>();

            foreach (var entity in result)
            {
                // Matches the initial selection by entity id; with no initial selection every row
                // starts unselected.
                elementViews.Add(CreateView(entity, InitialSelection?.Contains(entity.Id) ?? false));
            }
            //After the first time, clear the list since we only want them to appear once in the list, they are not necessary for a search query
            InitialSelection = null;
            return elementViews;
        }
        
        private IElementView CreateView(object element, bool isSelected)
        {
            if (element is Entity entity)
            {
                var entityView = new EntitySelectionView(entity, isSelected, _multiSelectionTypeFilter != null && _multiSelectionTypeFilter.Contains(entity.GetType()));
                return entityView;
            }

            return default;
        }

    }
}
