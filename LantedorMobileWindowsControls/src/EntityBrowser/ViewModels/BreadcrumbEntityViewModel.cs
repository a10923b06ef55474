/*
 * Keeps a breadcrumb trail for entity navigation rooted at the system configuration entity. On
 * first arrival the root's name comes from a friendly directory name in advanced settings or,
 * failing that, from fetching the root entity. NavigateTo can rebuild the trail from the entity's
 * parent areas before adding and selecting the entity itself.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Enumerations;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public class BreadcrumbEntityViewModel : BreadcrumbViewModel
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        private readonly Guid _rootEntityId = Guids.SystemConfiguration;

        public BreadcrumbEntityViewModel(IWorkspaceSecurityCenterClient workspaceSecurityCenterClient)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            RootImage = IconExtension.GetIcon(Lantedor.Enums.Icons.Site, true);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Navigating back keeps the existing root name and skips the lookup.
            if (parameters.IsNavigatingBack) return;

            if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue(Constants.DirectoryFriendlyNameKey, out string directoryFriendlyName))
            {
                RootName = directoryFriendlyName;
            }
            else
            {
                var directory = await _workspaceSecurityCenterClient.GetEntityAsync<Entity>(_rootEntityId);
                if (directory is not null)
                {
                    RootName = directory.Name;
                }
            }
        }

        public async Task NavigateTo(Entity entity, bool getParents)
        {
            if (entity is null) return;

            if (getParents)
            {
                // The trail is cleared before parents are loaded, so a rebuild starts from empty.
                BreadcrumbItems.Clear();
                ObservableCollection<IEntityNode> parents = await entity.GetRecursiveParentAreaAsync();
                if(parents != null && parents.Any())
                    BreadcrumbItems.AddRange(GetParents(parents.ToList()).Select(x => new BreadcrumbItem(x.Id, x.Name)));
            }

            var itemSelected = new BreadcrumbItem(entity.Id, entity.Name, true);
            AddBreadcrumbItem(itemSelected);
            OnSelectBreadcrumbItem(itemSelected);
        }

        /// <summary>
        /// Follows the first-parent chain from the first node and reverses it so the outermost area
        /// comes first; for example Floor → Building → Site → system configuration yields Site,
        /// Building, Floor. Returns null for null or empty input.
        /// </summary>
        private IEnumerable<IEntityNode> GetParents(IReadOnlyCollection<IEntityNode> recursiveParents)
        {
            if (recursiveParents == null) return null;
            if (!recursiveParents.Any()) return null;

            var parentNames = new List<IEntityNode>();

            Parent(recursiveParents.First(), ref parentNames);

            if(parentNames.Any())
                parentNames.Reverse();

            return parentNames;
        }

        /// <summary>
        /// Recursion stops at the system configuration node or at a node with no parent areas, and
        /// that node is not added itself.
        /// </summary>
        private void Parent(IEntityNode parent, ref List<IEntityNode> parentNames)
        {
            if (parent.EntityType == "SystemConfigurations") return;
            if (parent.Areas == null) return;
            if (!parent.Areas.Any()) return;

            parentNames.Add(parent);

            Parent(parent.Areas.First(), ref parentNames);
        }
    }
}
