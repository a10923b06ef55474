/*
 * Drives an area view page by setting up an entity browser view model and linking it to a drawer
 * view model. When EntityBrowser is assigned, it is seeded from persisted settings and allowed
 * entity types, refreshed and subscribed to. Its drawer requests fill the drawer, and when the
 * drawer hides, the browser's entity states are updated and its selection cleared. Offline
 * visibility and the type filter are written back to persisted settings on leaving the page and on
 * each change of the selected types. Subclasses can turn off setup or saving and react after the
 * drawer hides.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public class AreaViewPageViewModel : PageViewModelBase
    {
        private readonly IAllowedEntityTypeService _allowedEntityTypeService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        /// <summary>
        /// Set as both StartFromRootAreaEntityKey and SaveToRootAreaEntityKey, so the browser
        /// starts from and saves under the same key.
        /// </summary>
        public const string LastRootAreaEntityKey = "AreaView";

        public ActionCommand StartMultiselectionCommand { get; }
        public ActionCommand CancelSelectAllCommand { get; }

        private IDrawerViewModel _drawerViewModel;
        private EntityBrowserCtlViewModel _entityBrowser;

        /// <summary>
        /// Entity type names the browser is told it may multi-select.
        /// </summary>
        private readonly List<string> _multiselectableEntityTypes = new List<string> { "Areas", "Cameras", "Sequences", "TileLayouts", "Doors", "LprUnits", "Patrollers" };

        public IDrawerViewModel DrawerViewModel
        {
            get => _drawerViewModel;
            // The SetProperty callback subscribes the page to the new drawer's DrawerHidden event.
            set => SetProperty(ref _drawerViewModel, value, OnDrawerViewModelChanged);
        }

        /// <summary>
        /// Subclasses return false to stop UpdatePersistentSettings from writing browser state
        /// back.
        /// </summary>
        protected virtual bool SaveSettingsOnExit => true;

        /// <summary>
        /// Subclasses return false to skip seeding and refreshing the browser; the page still
        /// subscribes to its events.
        /// </summary>
        protected virtual bool SetupEntityBrowser => true;

        protected IWorkspaceSecurityCenterClient WorkspaceSecurityCenterClient { get; }

        public EntityBrowserCtlViewModel EntityBrowser
        {
            get => _entityBrowser;
            // The change callback marks the new browser busy, seeds it and subscribes to it.
            set => SetProperty(ref _entityBrowser, value, OnEntityBrowserChanged);
        }

        protected AreaViewPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient, IAllowedEntityTypeService allowedEntityTypeService, IPersistentSettingsService persistentSettingsService) : base(navigationService)
        {
            WorkspaceSecurityCenterClient = scClient;
            _allowedEntityTypeService = allowedEntityTypeService;
            _persistentSettingsService = persistentSettingsService;
            StartMultiselectionCommand = new ActionCommand(OnStartMultiselectionCommandExecute);
            CancelSelectAllCommand = new ActionCommand(OnCancelSelectAllCommandExecute);
        }

        /// <summary>
        /// Hooks drawer requests and filter changes from the browser; does nothing while
        /// EntityBrowser is null.
        /// </summary>
        protected virtual void SubscribeToEntityCtl()
        {
            if (EntityBrowser != null)
            {
                EntityBrowser.DrawerRequested += OnDrawerRequested;
                EntityBrowser.SelectedEntityTypesChanged += OnEntityBrowserSelectedEntityTypesChanged;
            }
        }

        protected virtual void UnsubscribeToEntityCtl()
        {
            if (EntityBrowser != null)
            {
                EntityBrowser.DrawerRequested -= OnDrawerRequested;
                EntityBrowser.SelectedEntityTypesChanged -= OnEntityBrowserSelectedEntityTypesChanged;
            }
        }

        private void SubscribeToDrawer()
        {
            if (DrawerViewModel is not null)
            {
                DrawerViewModel.DrawerHidden += OnDrawerHidden;
            }
        }

        private void UnsubscribeFromDrawer()
        {
            if (DrawerViewModel is not null)
            {
                DrawerViewModel.DrawerHidden -= OnDrawerHidden;
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Coming back to the page asks the drawer for its compact state.
            if (parameters.IsNavigatingBack)
            {
                DrawerViewModel.RequestState(Mobile.Interfaces.Data.DrawerState.Compact);
            }
        }

        public override Task OnNavigatedFrom(NavigationParameters parameters)
        {
            // Settings are saved before the base handling runs, so they hold the browser state as
            // it was on leaving.
            UpdatePersistentSettings();
            return base.OnNavigatedFrom(parameters);
        }

        public override bool OnAndroidBackButtonPressed()
        {
            // The drawer gets the back press first; a null drawer or a false result passes it to
            // the browser, whose answer is returned.
            if (DrawerViewModel?.OnAndroidBackButtonPressed() ?? false)
            {
                return true;
            }
            return EntityBrowser.OnAndroidBackButtonPressed();
        }

        private void UpdatePersistentSettings()
        {
            // Skipped when there is no browser or a subclass turns saving off.
            if (EntityBrowser != null && SaveSettingsOnExit)
            {
                _persistentSettingsService.AreaViewShowOfflineEntities = EntityBrowser.ShowOfflineEntities;
                _persistentSettingsService.AreaViewEntityTypesFilter = EntityBrowser.SelectedEntityTypes;
            }
        }

        private void OnEntityBrowserChanged()
        {
            if (EntityBrowser != null)
            {
                // The busy flag is set even when setup is skipped.
                EntityBrowser.IsBusy = true;
                if (SetupEntityBrowser)
                {
                    // The persisted offline choice is applied only when the browser allows that
                    // setting; otherwise offline entities are hidden.
                    if (EntityBrowser.CanShowOfflineSetting)
                    {
                        EntityBrowser.ShowOfflineEntities = _persistentSettingsService.AreaViewShowOfflineEntities;
                    }
                    else
                    {
                        EntityBrowser.ShowOfflineEntities = false;
                    }

                    // The stored filter is read first but assigned only after DefaultEntityTypes,
                    // so the defaults are in place when the selection arrives.
                    var selectedEntityTypes = _persistentSettingsService.AreaViewEntityTypesFilter;

                    // Defaults come from the allowed entity type service applied to the area view
                    // template, materialized into a list.
                    EntityBrowser.DefaultEntityTypes = _allowedEntityTypeService.RetrieveFrom(EntityTypeTemplateHelper.AreaViewEntityTypeTemplate).ToList();
                    EntityBrowser.SelectedEntityTypes = selectedEntityTypes;
                    EntityBrowser.StartFromRootAreaEntityKey = LastRootAreaEntityKey;
                    EntityBrowser.SaveToRootAreaEntityKey = LastRootAreaEntityKey;
                    EntityBrowser.MultiSelectableEntityTypes = _multiselectableEntityTypes;
                    EntityBrowser.CanPlaySelection = true;
                    EntityBrowser.CanFavorite = true;
                    // Refresh runs after every setting above is in place, so the first load uses
                    // the restored filter and offline choice.
                    EntityBrowser.RefreshCommand.Execute();
                }

                // Subscription happens whether or not setup ran.
                SubscribeToEntityCtl();
            }
        }

        private void OnEntityBrowserSelectedEntityTypesChanged(object sender, System.EventArgs e) {
            // Saves on every change of the selected types, in addition to the save on navigating
            // away.
            UpdatePersistentSettings();
        }

        /// <summary>
        /// Being async void, it catches and traces errors from filling the drawer rather than
        /// letting them escape the handler.
        /// </summary>
        private async void OnDrawerRequested(object sender, IList<Entity> requestedEntities)
        {
            if (EntityBrowser is null) return;

            // A null list resets the drawer's requested items instead of setting them.
            if (requestedEntities is null)
            {
                DrawerViewModel.ResetRequested();
                return;
            }

            try
            {
                // The entities are copied into a List<object> for the drawer; ConfigureAwait(true)
                // resumes on the captured context.
                await DrawerViewModel.SetRequestedAsync(new List<object>(requestedEntities)).ConfigureAwait(true);
            }
            catch (System.Exception e)
            {
                Application.Current.Trace("An error occurred while setting the entities in the drawer", e);
            }
        }

        /// <summary>
        /// Applies the hidden drawer's items to the browser's entity states, then clears the
        /// browser's selection, then calls the subclass hook, so the hook sees the browser already
        /// updated.
        /// </summary>
        private async void OnDrawerHidden(object sender, DrawerHiddenEventArgs args)
        {
            await EntityBrowser.UpdateEntitiesState(args.Items);
            EntityBrowser.UnselectAll();

            OnDrawerHidden();
        }

        private void OnDrawerViewModelChanged()
        {
            SubscribeToDrawer();
        }

        private void OnCancelSelectAllCommandExecute()
        {
           if(EntityBrowser != null) EntityBrowser.CancelSelectAllCommand();
        }

        private void OnStartMultiselectionCommandExecute()
        {
            // Switching the browser to multi-selection mode starts multi-select; does nothing
            // without a browser.
            if (EntityBrowser != null) EntityBrowser.SelectionMode = SelectionModeEnum.MultiSelection;
        }

        /// <summary>
        /// Hook for subclasses, run after the browser has been updated and unselected when the
        /// drawer hides.
        /// </summary>
        protected virtual void OnDrawerHidden()
        {

        }

        protected override void Destroy(bool destroying)
        {
            // Unsubscribing happens only when destroying; the finally block makes base.Destroy run
            // even if unsubscribing throws.
            try
            {
                if (destroying)
                {
                    if (DrawerViewModel is not null)
                    {
                        UnsubscribeFromDrawer();
                    }

                    UnsubscribeToEntityCtl();
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }
    }
}
