/*
 * Runs a modal page where the user picks entities for a caller waiting on the task in the page
 * parameters. InitializeAsync stores the parameters and SubscribeToEntityCtl attaches the browser;
 * both then call ConfigureEntityBrowser, which does nothing until both exist. Apply completes the
 * caller's task with the selected entities and browser filters, Cancel completes it with null, and
 * each then pops the modal page without awaiting it. Because TrySetResult is used, only the first
 * answer reaches the caller and a later Apply or Cancel does not throw.
 */
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.EntityBrowser;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Sdk.Rest.Client.Helpers;
using static Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection;

namespace Lantedor.Mobile.Windows.Controls.Services.ViewModels
{
    /// <summary>
    /// The page that lets the caller pick entities in the entity browser; it answers the picked
    /// entities and the filter the user left, or null when cancelled.
    /// </summary>
    public class EntityBrowserSelectionPageViewModel : EntityBrowserMultiPageViewModel
    {
        /// <summary>
        /// Stays null when the navigation parameters are not of type Parameters; Apply and Cancel
        /// then still navigate back but complete no task.
        /// </summary>
        private Parameters _parameters;
        private string _titlePage;
        /// <summary>
        /// Multi selection until page parameters set it; ConfigureEntityBrowser reads the mode from
        /// _parameters, not from this field.
        /// </summary>
        private SelectionModeEnum _selectionMode = SelectionModeEnum.MultiSelection;

        public EntityBrowserSelectionPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IAllowedEntityTypeService allowedEntityTypeService,
            IPersistentSettingsService persistenceSettingsService)
            : base(navigationService, scClient, allowedEntityTypeService, persistenceSettingsService)
        {
            ApplyCommand = new ActionCommand(Apply);
            CancelCommand = new ActionCommand(Cancel);
        }

        public ActionCommand ApplyCommand { get; }

        public ActionCommand CancelCommand { get; }

        public string TitlePage
        {
            get => _titlePage;
            set => SetProperty(ref _titlePage, value);
        }

        public SelectionModeEnum SelectionMode
        {
            get => _selectionMode;
            set => SetProperty(ref _selectionMode, value);
        }

        /// <summary>
        /// The browser is set up from the page parameters, not from the area view settings.
        /// </summary>
        protected override bool SaveSettingsOnExit => false;

        protected override bool SetupEntityBrowser => false;

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            // Any other parameter type leaves the page unconfigured and unable to answer a caller.
            if (parameters is Parameters pageParameters)
            {
                _parameters = pageParameters;
                TitlePage = pageParameters.PageTitle;
                SelectionMode = pageParameters.SelectionMode;
                ConfigureEntityBrowser();
            }
        }

        protected override void SubscribeToEntityCtl()
        {
            base.SubscribeToEntityCtl();
            // Runs after the base subscription, so a browser attached there is configured at once
            // if the parameters came first.
            ConfigureEntityBrowser();
        }

        /// <summary>
        /// Runs once both the parameters and the browser are there, whichever comes last.
        /// </summary>
        private void ConfigureEntityBrowser()
        {
            if (_parameters == null || EntityBrowser == null)
                return;

            // A single selection answers at once.
            if (_parameters.SelectionMode == SelectionModeEnum.SingleSelection)
                EntityBrowser.SelectEntity = item => Apply();
            // In single selection, SelectEntity is replaced before Configure, so one picked item
            // calls Apply and answers at once.
            EntityBrowser.Configure(_parameters);
        }

        private void Apply()
        {
            // With no browser, Entities and FilterSelectedEntityType are null and
            // FilterShowOfflineEntities is false; Entities keeps the SelectedItems order.
            _parameters?.TaskCompletion.TrySetResult(new Results
            {
                Entities = EntityBrowser?.SelectedItems.Select(x => x.Entity).ToList(),
                FilterSelectedEntityType = EntityBrowser?.SelectedEntityTypes,
                FilterShowOfflineEntities = EntityBrowser?.ShowOfflineEntities ?? false
            });
            NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
        }

        private void Cancel()
        {
            // A null result is how the caller tells a cancel from an empty selection, which Apply
            // sends as an empty list.
            _parameters?.TaskCompletion.TrySetResult(null);
            NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
        }
    }
}
