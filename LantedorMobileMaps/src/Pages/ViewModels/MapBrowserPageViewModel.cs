/*
 * Lets the user browse areas and pick one whose map the app can open, handing the chosen map's
 * Guid back through a TaskCompletionSource. OnNavigatedTo takes that source from the MapBrowser
 * parameters and configures the browser. SubscribeToEntityCtl routes each selection to
 * OnSelectedEntityChanged, which fetches the linked map's ProviderId and completes the task only
 * for a supported provider. Cancel completes the task with Guid.Empty.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Workspace.Components.Maps;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Maps.Pages.ViewModels
{
    public class MapBrowserPageViewModel : AreaViewPageViewModel
    {

        private readonly Core.Services.IPageDialogService _pageDialogService;
        private readonly IMapService _mapService;

        /// <summary>
        /// Null until OnNavigatedTo receives MapBrowser parameters; the commands assume it is set
        /// by then.
        /// </summary>
        private TaskCompletionSource<Guid> _taskCompletion;

        public ActionCommand CancelCommand { get; }

        public MapBrowserPageViewModel(INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IAllowedEntityTypeService allowedEntityTypeService,
            Core.Services.IPageDialogService pageDialogService,
            IPersistentSettingsService persistenceSettingsService,
            IMapService mapService)
            : base(navigationService, scClient, allowedEntityTypeService, persistenceSettingsService)
        {
            Title = Resources.ResourcesProvider.GetString("STR_MAPS");
            CancelCommand = new ActionCommand(ExecuteCancelCommand);
            _pageDialogService = pageDialogService;
            _mapService = mapService;
        }

        protected override bool SaveSettingsOnExit => false;
        protected override bool SetupEntityBrowser => false;

        private void ExecuteCancelCommand()
        {
            // SetResult throws if the task is already completed or, while the field is still null,
            // a NullReferenceException is raised; both are caught and only traced.
            try
            {
                // Set an empty ID to indicate we are not setting a map
                _taskCompletion.SetResult(Guid.Empty);
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Failed to navigate back from map browser page", ex);
            }
        }

        /// <summary>
        /// Declared async void because it is assigned as the browser's selection callback, so every
        /// failure must be caught here rather than surfacing to a caller.
        /// </summary>
        private async void OnSelectedEntityChanged(IEntityItem entityItem)
        {
            try
            {
                var entity = entityItem.Entity;

                // Selections that are not areas are ignored and leave the task pending.
                if (entity is Lantedor.Sdk.Rest.Client.Client.Interfaces.IAreaEntity area)
                {
                    // Loads the map entity through the area's Link, asking for its ProviderId so
                    // support can be checked before completing.
                    var map = await WorkspaceSecurityCenterClient.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Interfaces.IMapEntity>(area.Link, "ProviderId");

                    // only accept the operation if we support this provider map service
                    if (_mapService.IsMapProviderSupported(map.ProviderId))
                    {
                        // TrySetResult means only the first supported selection wins; later picks
                        // are silently ignored.
                        _taskCompletion.TrySetResult(map.Id);
                    }
                    else
                    {
                        // The alert is not awaited, and the task stays pending so the user can
                        // choose another area.
                        _pageDialogService?.DisplayAlertAsync(
                            Resources.ResourcesProvider.GetString("STE_LABEL_UNABLE_TO_OPEN_MAP"),
                            Resources.ResourcesProvider.GetString("STE_MESSAGE_INFO_MAP_PROVIDER_NOT_SUPPORTED"),
                            Resources.ResourcesProvider.GetString("STR_OK"));
                    }
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating back to the map", ex, this);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            if (parameters is Pages.MapBrowser.Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                // Skipped when the base class has not created an entity browser.
                EntityBrowser?.Configure(pageParameters);
            }
        }

        protected override void SubscribeToEntityCtl()
        {
            // Without a browser there is nothing to hook, and selections will never complete the
            // task.
            if (EntityBrowser == null)
                return;

            EntityBrowser.SelectEntity = OnSelectedEntityChanged;
        }
    }
}
