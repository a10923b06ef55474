using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Widget model
    /// </summary>
    public interface IWidgetViewModel :
        Core.Mvvm.IDestructible,
        Prism.Navigation.IDestructible,
        Core.ISuspendAware
    {
        /// <summary>
        /// Background color
        /// </summary>
        Color? BackgroundColor { get; }

        /// <summary>
        /// Able to call action on a keyboard key
        /// </summary>
        bool CanExecuteAction { get; }

        /// <summary>
        /// Gets the item attached to this widget, if any.
        /// </summary>
        object ManagedItem { get; }

        /// <summary>
        /// Set to true if not attached to any drawer.
        /// </summary>
        bool IsStandAlone { get; set; }

        /// <summary>
        /// Adjustment subject to widget height
        /// </summary>
        int HeightAdjustementAsSubWidget { get; }

        /// <summary>
        /// The widget can't without being scrollable in compact mode
        /// </summary>
        bool IsScrollableInCompactMode { get; }

        /// <summary>
        /// Extends full screen supported
        /// </summary>
        bool IsFullScreenSupported { get; }

        /// <summary>
        /// Forces layout details visible if any.
        /// </summary>
        bool ForceDetailsVisible { get; set; }

        /// <summary>
        /// Supports custom actions
        /// </summary>
        bool SupportCustomAction { get; }

        /// <summary>
        /// UI Xamarin Scrollable container needed for vertical scrolling
        /// </summary>
        ScrollView ScrollView { get; set; }

        /// <summary>
        /// True to display widget image header.
        /// </summary>
        bool IsHeaderIconVisible { get; set; }

        /// <summary>
        /// Indicates whether the widget's assigned item supports method invocation.
        /// </summary>
        bool AreActionsAvailable { get; }

        /// <summary>
        /// Widget context
        /// </summary>
        IWidgetViewContext Context { get; set; }

        /// <summary>
        /// Embedded sub widget
        /// </summary>
        ObservableCollection<IWidgetViewModel> WidgetViewModels { get; }

        /// <summary>
        /// Raised when the background color changes
        /// </summary>
        event System.EventHandler BackgroundColorChanged;

        /// <summary>
        /// Invalidate layout
        /// </summary>
        event System.EventHandler InvalidateLayout;

        /// <summary>
        /// Raised when the widget requests to close.
        /// </summary>
        event System.EventHandler<bool> CloseRequested;

        /// <summary>
        /// Raised when the widget requests from its container a specific state.
        /// </summary>
        event System.EventHandler<DrawerState> RequestDrawerState;

        /// <summary>
        /// Widget requests navigation to this page parameter
        /// </summary>
        event System.EventHandler<System.Collections.Generic.IList<object>> NavigationRequested;

        /// <summary>
        /// Prepared to slide
        /// </summary>
        bool PreSlide( DrawerState neededState );

        /// <summary>
        /// Event called when widget is slide
        /// </summary>
        void PostSlide( DrawerState neededState );

        /// <summary>
        /// Call on action
        /// </summary>
        bool ExecuteAction();

        /// <summary>
        /// Sets the object to which this widget is managing.
        /// </summary>
        /// <param name="item">The target item. Widget's data are based on this object.</param>
        /// <param name="entitiesPrivileges">The privileges for the ACL entities of the item.</param>
        /// <param name="isCompact">Indicates this widget is compact or not.</param>
        Task SetManagedItem( object item, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false );

        /// <summary>
        /// This is called after all secondary widgets have been created.
        /// Gives a chance to performs some initializations that depends on secondary widgets.
        /// </summary>
        Task PostSecondaryWidgetCreationAction( object parent );
    }
}
