/*
 * Sets up the door widget view model's commands when it is constructed, so bindings to
 * UnlockCommand, OverrideUnlockScheduleCommand and MaintenanceModeCommand find command objects.
 * Each command pairs a handler method with a predicate method. The schedule-override and
 * maintenance-mode commands share CanModifyUnlockSchedule, so their availability is decided by the
 * same check.
 */
using Lantedor.Mobile.AccessControl.Components.Widgets.Messages;
using Lantedor.Mobile.AccessControl.Module.ViewModels;
using Lantedor.Mobile.AccessControl.Pages.ViewModels;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Collections;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Exceptions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Interfaces.Core;
using Lantedor.Mobile.Interfaces.Core.Cameras;
using Lantedor.Mobile.Interfaces.Core.Cameras.Video;
using Lantedor.Mobile.Interfaces.Core.Navigation;
using Lantedor.Mobile.Interfaces.Core.Pages;
using Lantedor.Mobile.Interfaces.RestApi;
using Lantedor.Mobile.Interfaces.RestApi.ViewModels;
using Lantedor.Mobile.Interfaces.RestApi.ViewModels.Cameras;
using Lantedor.Mobile.Interfaces.RestApi.ViewModels.Cameras.Video;
using Lantedor.Mobile.Interfaces.RestApi.ViewModels.Contracts;
using Lantedor.Mobile.UI.Core;
using Lantedor.Mobile.UI.Core.Resources;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Model.Core;
using Lantedor.Sdk.Rest.Model.QueryResult;
using Lantedor.Sdk.Rest.Model.Search;
using Xamarin.Forms;
using Colors = Lantedor.Mobile.UI.Core.Resources.Colors;

namespace Lantedor.Mobile.AccessControl.Components.Widgets.ViewModels
{
    /// <summary>
    /// Widget ViewModel that represents the door data.
    /// </summary>
    public partial class DoorWidgetViewModel : WidgetViewModel<DoorBrowserResult>
    {
        /// <summary>
        /// Create a new instance of <see cref="DoorWidgetViewModel"/>.
        /// </summary>
        public DoorWidgetViewModel()
        {
            // Pairs UnlockClicked with OnUnlockPredicate; the command is set here in the
            // constructor, so the property is non-null once construction ends.
            UnlockCommand = new ActionCommand(UnlockClicked, OnUnlockPredicate);
            OverrideUnlockScheduleCommand = new ActionCommand(OverrideUnlockSchedule, CanModifyUnlockSchedule);
            // Generic over string, so a string command parameter reaches MaintenanceMode; it
            // reuses CanModifyUnlockSchedule, the predicate also given to the override command
            // above.
            MaintenanceModeCommand = new ActionCommand<string>(MaintenanceMode, CanModifyUnlockSchedule);
        }
    }
}
