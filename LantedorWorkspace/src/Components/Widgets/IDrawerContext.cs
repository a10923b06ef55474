/*
 * Declares what a drawer needs for the items it is opened on. Those items split into main and
 * secondary entities, and each kind has its own entity lookup and privileges. The widgets that the
 * drawer builds are exposed as view models in an observable collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Workspace.Components.Widgets
{
    /// <summary>
    /// What a drawer shows for the items it is opened on: the main widget and the secondary ones.
    /// </summary>
    public interface IDrawerContext
    {
        bool AutoBuildSecondaryWidgets { get; }

        bool HasCompactSecondaryWidgets { get; }

        bool StayOpenOnBack { get; }

        IList<object> Entities { get; }

        /// <summary>
        /// Because this is an ObservableCollection, it notifies its listeners whenever widget view
        /// models are added or removed.
        /// </summary>
        ObservableCollection<IWidgetViewModel> WidgetViewModels { get; }

        Task<bool> InitializeAsync(IWorkspace workspace, IWidgetViewContext context, IEntityCacheTask entityCache);

        Task<bool> BuildMainWidget(WidgetInsertMode insertMode, bool canNavigateBack);

        Task<bool> BuildSecondaryWidgets(WidgetInsertMode insertMode);

        void SetEntities(IList<object> items);

        void Reset();

        Task<IList<object>> GetMainEntitiesAsync(IList<object> items);

        IEntitiesPrivileges GetMainEntitiesPrivileges(IList<object> items);

        Task<IList<object>> GetSecondaryEntitiesAsync(IList<object> items);

        IEntitiesPrivileges GetSecondaryEntitiesPrivileges(IList<object> items);
    }

    /// <summary>
    /// The drawer view.
    /// </summary>
    public interface IDrawer
    {
    }
}
