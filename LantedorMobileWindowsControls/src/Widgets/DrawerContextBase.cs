/*
 * Builds the widget view models shown in a drawer for a set of selected items. The main set goes
 * into WidgetViewModels, and a secondary set is nested under the first main widget. Callers store
 * the selection with SetEntities and call BuildMainWidget. They may then call
 * BuildSecondaryWidgets, which reads the main widgets' types and the first main widget's managed
 * item. Each build resolves items through virtual hooks, checks privileges in one security
 * transaction and asks the registered IWidgetBuilder components in turn for a view model.
 * Collection changes run on the UI thread, where Reset destroys old widgets before new ones are
 * added.
 */
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Mobile.Windows.Controls.Widgets
{
    /// <summary>
    /// Subclasses pick the items and privilege requests by overriding the Get hooks and
    /// VerifyClaimsAvailability. The default GetMainEntitiesPrivileges returns null, which makes
    /// BuildMainWidget take the denied path.
    /// </summary>
    public abstract class DrawerContextBase : Bindable, IDrawerContext
    {
        protected readonly IWorkspace Workspace;
        protected readonly IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient;
        /// <summary>
        /// Taken from the context given to the constructor; it resolves main items and is passed on
        /// to each widget context.
        /// </summary>
        protected readonly IEntityCacheTask EntityCache;

        /// <summary>
        /// Passed into every WidgetViewContext created by BuildWidget.
        /// </summary>
        protected readonly Guid? PageContext;

        public virtual bool AutoBuildSecondaryWidgets => false;

        /// <summary>
        /// Used as the compact flag for secondary widgets only; main widgets are always built
        /// non-compact.
        /// </summary>
        public virtual bool HasCompactSecondaryWidgets => false;

        public virtual bool StayOpenOnBack => false;

        /// <summary>
        /// A copy made by SetEntities; it stays null until then, and with the default
        /// GetMainEntitiesAsync BuildMainWidget then returns false.
        /// </summary>
        public IList<object> Entities { get; private set; }

        private System.Collections.ObjectModel.ObservableCollection<IWidgetViewModel> _widgetViewModels;

        public System.Collections.ObjectModel.ObservableCollection<IWidgetViewModel> WidgetViewModels 
        {
            get => _widgetViewModels;
            // Assigned once in the constructor; later builds change the collection's contents, not
            // the instance.
            private set => SetProperty(ref _widgetViewModels, value);
        }

        protected DrawerContextBase(IWorkspace workspace, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IWidgetViewContext context)
        {
            Workspace = workspace;
            WorkspaceSecurityCenterClient = workspaceSecurityCenterClient;
            EntityCache = context.EntityCache;
            PageContext = context.PageContext;

            WidgetViewModels = new System.Collections.ObjectModel.ObservableCollection<IWidgetViewModel>();
        }

        /// <summary>
        /// Returns true when widgets or the denied notice were placed, and false when no item list
        /// resolves or no builder produced a widget. When canNavigateBack is true the first
        /// widget's header icon is hidden.
        /// </summary>
        public async Task<bool> BuildMainWidget(WidgetInsertMode insertMode, bool canNavigateBack)
        {
            bool hasContent = false;
            var viewModels = new List<IWidgetViewModel>();

            var items = await GetMainEntitiesAsync(Entities);
            // A null list means nothing to show. An empty list continues and, with the default
            // claims check, ends in the denied notice.
            if (items == null) return false;

            // With the default hook this is null, so GetEntitiesPrivileges returns null and the
            // denied branch below is taken.
            IEntitiesPrivileges privilegeData = GetMainEntitiesPrivileges(items);            
            IEntitiesPrivileges processedPrivileges = await GetEntitiesPrivileges(privilegeData);

            bool claimsAvailability = VerifyClaimsAvailability(items, WorkspaceSecurityCenterClient.IdentityClaims);

            // Denied when there is no privilege data, when every entry requested privileges and
            // got none, or when claims fail. Example: two entries each request one privilege and
            // one is granted; All is false, so widgets are built.
            if (processedPrivileges == null ||
                (!processedPrivileges.RequireNoPrivileges &&
                processedPrivileges.PrivilegeData.All(
                    i => i.RequestedPrivileges.Any() && !i.GrantedPrivileges.Any()))
                    || !claimsAvailability)
            {
                var noPrivilegesViewModel = new InsufficientPrivilegesWidgetViewModel(WorkspaceSecurityCenterClient, null);
                // The notice describes the first item only, which is null when the list is empty.
                await noPrivilegesViewModel.SetManagedItem(items.FirstOrDefault(), processedPrivileges, false);

                // In the denied case the old panels are destroyed before the notice is added, so
                // only the notice stays in the collection.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    Reset();
                    WidgetViewModels.Add(noPrivilegesViewModel);
                });

                return true;
            }

            foreach (var item in items)
            {
                if (item == null)
                {
                    continue;
                }

                // Skips an item already managed by a widget built earlier in this loop. Items
                // merged into a multi-item widget make BuildWidget return null and are not tracked
                // here.
                if (viewModels.FirstOrDefault(w => w.ManagedItem == item) == null)
                {
                    // An empty type list excludes no widget kind. The read-only view wraps the
                    // live list, so merges can find widgets built for earlier items.
                    var widget = await BuildWidget(item, processedPrivileges, new List<Type>(), viewModels.AsReadOnly(), insertMode, false);
                    if (widget != null)
                    {
                        viewModels.Add(widget);
                    }
                }
            }

            hasContent = viewModels.Any();

            if (hasContent)
            {
                viewModels.First().IsHeaderIconVisible = !canNavigateBack;

                // Reset and the additions run in one UI-thread call, so the collection goes
                // straight from old widgets to new ones. When nothing was built, the old widgets
                // stay.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    Reset();

                    foreach (var viewModel in viewModels)
                    {
                        WidgetViewModels.Add(viewModel);
                    }
                });
            }

            return hasContent;
        }

        /// <summary>
        /// Returns false when the hook gives no list, when every privilege request is denied, or
        /// when no widget is built. It returns true even if there is no main widget to hold the
        /// results.
        /// </summary>
        public async Task<bool> BuildSecondaryWidgets(WidgetInsertMode insertMode)
        {
            bool hasContent = false;
            var viewModels = new List<IWidgetViewModel>();
            
            var secondaryEntities = await GetSecondaryEntitiesAsync(Entities);
            if (secondaryEntities == null) return false;
            
            IEntitiesPrivileges privilegeData = GetSecondaryEntitiesPrivileges(secondaryEntities);

            IEntitiesPrivileges processedPrivileges = null;
            // Null privilege data skips both the query and the denial check, so secondary widgets
            // are built without a privilege filter.
            if (privilegeData != null) 
                processedPrivileges = await GetEntitiesPrivileges(privilegeData);

            if (processedPrivileges != null && !processedPrivileges.RequireNoPrivileges && processedPrivileges.PrivilegeData.All(
                    i => i.RequestedPrivileges.Any() && !i.GrantedPrivileges.Any()))
                return false;

            foreach (var item in secondaryEntities)
            {                
                if (viewModels.FirstOrDefault(w => w.ManagedItem == item) == null)
                {
                    // Main widget types are excluded, so a secondary widget never repeats a main
                    // widget's kind; a builder whose view model matches falls through to the next
                    // builder.
                    var widgetAlreadyAdded = new List<Type>();
                    foreach(var widgetViewModel in WidgetViewModels)
                    {
                        widgetAlreadyAdded.Add(widgetViewModel.GetType());
                    }

                    // Always built in Add mode, and compact when HasCompactSecondaryWidgets is
                    // true.
                    var widget = await BuildWidget(item, processedPrivileges, widgetAlreadyAdded, viewModels.AsReadOnly(), WidgetInsertMode.Add, HasCompactSecondaryWidgets);
                    if (widget != null)
                    {
                        widget.ForceDetailsVisible = true;
                        viewModels.Add(widget);
                        // Receives the first main widget's managed item, or null when no main
                        // widget exists.
                        await widget.PostSecondaryWidgetCreationAction(WidgetViewModels?.FirstOrDefault()?.ManagedItem);
                    }
                }
            }

            hasContent = viewModels.Any();

            if (hasContent)
            {
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    IWidgetViewModel parentWidget = WidgetViewModels.FirstOrDefault();
                    if (parentWidget != null)
                    {
                        // Replaces the parent's earlier secondary widgets without destroying them.
                        // With no parent, the built list is dropped.
                        parentWidget.WidgetViewModels.Clear();

                        foreach (var viewModel in viewModels)
                        {
                            parentWidget.WidgetViewModels.Add(viewModel);
                        }
                    }
                });
            }
            return hasContent;
        }

        public void Reset()
        {
            DisposeWidgets();
        }

        /// <summary>
        /// Copies the list, so later changes to the caller's list don't reach the builds; a null
        /// argument throws from the List constructor.
        /// </summary>
        public void SetEntities(IList<object> items)
        {
            Entities = new List<object>(items);
        }

        /// <summary>
        /// The default ignores its arguments and reports success.
        /// </summary>
        public virtual Task<bool> InitializeAsync(IWorkspace workspace, IWidgetViewContext context, IEntityCacheTask entityCache)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Fills GrantedPrivileges of the given object in place and returns that same object, or
        /// null.
        /// </summary>
        protected async Task<IEntitiesPrivileges> GetEntitiesPrivileges(IEntitiesPrivileges entitiesPrivileges)
        {
            if (entitiesPrivileges == null) return null;

            using (var transaction = WorkspaceSecurityCenterClient.CreateTransaction())
            {
                foreach (var privilegeData in entitiesPrivileges.PrivilegeData)
                {
                    // Entries with an empty request list are left unchanged. In the callers'
                    // denial check such an entry makes All false, so on its own it prevents the
                    // denied result.
                    if (privilegeData.RequestedPrivileges == null || !privilegeData.RequestedPrivileges.Any())
                    {
                        continue;
                    }

                    foreach (var privilege in privilegeData.RequestedPrivileges)
                    {
                        var entity = privilegeData.Entity;
                        if (entity != null)
                        {
                            // Each privilege is checked on its own, so an entity with three
                            // requested privileges queues three checks. Entries with a null Entity
                            // get no grants.
                            var task = entity.HasPrivilegesAsync(new List<Guid>() { privilege });
                            await transaction.QueueAsync(task, (granted) =>
                            {
                                if (granted)
                                {
                                    privilegeData.GrantedPrivileges.Add(privilege);
                                }

                                return Task.CompletedTask;
                            });
                        }
                    }
                }

                // Results are read only after this await, so callers see the Granted lists filled
                // by the queued callbacks.
                await transaction.ExecuteAsync();
            }


            // RequireNoPrivileges is checked first, so such an object is returned even with no
            // entries. Otherwise an empty entry list becomes null, which the main build treats as
            // denied.
            if (entitiesPrivileges.RequireNoPrivileges)
                return entitiesPrivileges;

            if (!entitiesPrivileges.PrivilegeData.Any())
                return null;

            return entitiesPrivileges;
        }

        /// <summary>
        /// Resolves each item to a cached entity with its children prefetched; items of other kinds
        /// are dropped.
        /// </summary>
        public virtual async Task<IList<object>> GetMainEntitiesAsync(IList<object> entities)
        {
            if (entities == null || !entities.Any()) return null;

            var result = new List<object>();

            foreach (var item in entities)
            {
                if (item is IEntity entity)
                {
                    IEntity prefetched = await EntityCache.GetEntityAsync<IEntity>(entity.Id, prefetchChildren: true);
                    // Added even when the cache returns null. BuildMainWidget skips null items
                    // when building, but they still count in the claims check and as the notice's
                    // first item.
                    result.Add(prefetched);
                }
                else if (item is IEntityMapObject mapObject)
                {
                    // EntityCache does not return a dock/dispatch Zone (appear in maps) since they are sub entity of a camera. So currently
                    // is only supporting camera/door case.
                    IEntity prefetched = await EntityCache.GetEntityAsync<IEntity>(mapObject.EntityId, prefetchChildren: true);
                    if (prefetched != null)
                    {
                        result.Add(prefetched);
                    }
                }
            }

            // Can be empty, but not null, once the input has items.
            return result;
        }

        public virtual IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items)
        {
            return null;
        }

        public virtual Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items)
        {
            return Task.FromResult((IList<object>)null);
        }

        public virtual IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> secondaryEntities)
        {
            return null;
        }

        protected virtual bool VerifyClaimsAvailability(IList<object> items, Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient.TokenIdentityClaims claims)
        {
            // The default passes when any item resolved and does not inspect the claims.
            return items.Count > 0;
        }

        /// <summary>
        /// Asks each registered builder in order and returns the first view model it keeps. It
        /// returns null when none fits or when the item was merged into an existing multi-item
        /// widget.
        /// </summary>
        private async Task<IWidgetViewModel> BuildWidget(object item, IEntitiesPrivileges privilegeData, List<Type> widgetTypesAlreadyLoaded,
            IReadOnlyList<IWidgetViewModel> referenceList, WidgetInsertMode insertMode, bool isCompact = false)
        {
            IWidgetViewModel newWidget = null;

            if (item != null)
            {
                var context = new WidgetViewContext(item, EntityCache, PageContext);
                var builders = Workspace.Components.Get<IWidgetBuilder>();
                foreach (var builder in builders)
                {
                    if (await builder.IsSupported(context))
                    {
                        if (builder is IMultipleItemsWidgetBuilder multipleBuilder)
                        {
                            // The merge target is any multi-item widget in referenceList whose
                            // managed item's runtime type is one this builder handles.
                            var existingWidget = referenceList.FirstOrDefault(w =>
                                w is IMultipleItemsWidgetViewModel &&
                                w.ManagedItem != null &&
                                multipleBuilder.ManagedMultipleItemsTypes.Contains(w.ManagedItem.GetType()));
                            if (existingWidget != null)
                            {
                                if (!(existingWidget is IMultipleItemsWidgetViewModel multipleWidget))
                                    break;

                                // A merged item produces no new widget, so null is returned.
                                await multipleWidget.AddManagedItem(item, privilegeData, insertMode);
                                break;
                            }
                        }

                        var viewModel = builder.CreateViewModel(context);

                        // The created view model is discarded and the next supporting builder is
                        // tried.
                        if (widgetTypesAlreadyLoaded.Contains(viewModel.GetType()))
                            continue;

                        newWidget = viewModel;
                        // The managed item comes from the context's ManagedItems rather than from
                        // item directly.
                        await viewModel.SetManagedItem(context.ManagedItems.FirstOrDefault(), privilegeData, isCompact);
                        break;
                    }
                }
            }

            return newWidget;
        }

        private void DisposeWidgets()
        {
            if (WidgetViewModels != null)
            {
                // Each widget is destroyed before the collection is cleared.
                WidgetViewModels.ForEach(f => f.Destroy());
                WidgetViewModels?.Clear();
            }
        }
    }
}
