/*
 * Backs a page where the user edits a plate report filter and a time filter, then hands the result
 * back to the page that opened it. InitializeAsync stores a TaskCompletionSource and the initial
 * filter values from the navigation parameters. OnNavigatedTo copies those values into a private
 * working PlateFilter, and that object's PropertyChanged events are relayed to the view, including
 * the summary texts. The selection commands open sub pages or selection dialogs and write their
 * results into the working filter. Cancel completes the task with the initial values, Done with
 * the edited ones, and both navigate back; Copy reads _initialPlateFilters, so InitializeAsync has
 * to run before OnNavigatedTo.
 */
using Lantedor.Mobile.AutoVu.Converters;
using Lantedor.Mobile.AutoVu.Data;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Attributes;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Extensions;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Services.Logging;
using static Lantedor.Mobile.AutoVu.Pages.Pages;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Sdk.Rest.Client.Helpers;
using Prism.Mvvm;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using Lantedor.Mobile.Windows.Controls.Helpers;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// PlateReportFilterPageViewModel
    /// </summary>
    public sealed class PlateReportFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// nameof yields "PlateReportFilter"; the same key is used to start the entity browser and
        /// to save its last root area.
        /// </summary>
        private const string LastRootAreaEntityKey = nameof(PlateReportFilter);

        private readonly IAllowedEntityTypeService _allowedEntityTypeService;
        private readonly IValueSelectionService _valueSelectionService;
        private readonly IPersistentSettingsService _persistentSettingsService;

        /// <summary>
        /// Working copy edited by the page. It is never replaced, only overwritten through Copy, so
        /// the PropertyChanged subscription always stays on this one instance.
        /// </summary>
        private readonly PlateFilter _plateFilters = new PlateFilter();

        /// <summary>
        /// Stays null until InitializeAsync receives PlateReportFilter.Parameters; Cancel and Done
        /// complete it.
        /// </summary>
        private TaskCompletionSource<PlateReportFilter.PlateReportFilterResults> _taskCompletion;
        /// <summary>
        /// Snapshot taken from the parameters and handed back unchanged when the user cancels.
        /// </summary>
        private PlateFilter _initialPlateFilters;
        private Workspace.Data.TimeFilter _initialTimeFilter;

        /// <summary>
        /// Done returns its Result as the time filter, and Reset restores its default values.
        /// </summary>
        public TimeFilterSelectionViewModel TimeFilterSelection { get; set; }

        /// <summary>
        /// Indicates that we are ready to select hit types
        /// </summary>
        public bool IsHits => PlateReportType == PlateReportType.Hit;

        /// <summary>
        /// Pass-through to the working filter; the view is notified because OnPlateFiltersChanged
        /// re-raises the filter's own property name.
        /// </summary>
        public PlateReportType PlateReportType
        {
            get => _plateFilters.PlateReportType;
            set => _plateFilters.PlateReportType = value;
        }

        public string QueriedPlate
        {
            get => _plateFilters.QueriedPlate;
            set => _plateFilters.QueriedPlate = value;
        }

        /// <summary>
        /// Rebuilt on every read; OnPlateFiltersChanged raises it whenever PlateFilter.HitRules
        /// changes.
        /// </summary>
        public string HitRulesText => GenerateHitRulesText();

        /// <summary>
        /// Rebuilt on every read; raised when PlateFilter.HitTypes changes.
        /// </summary>
        public string SelectedHitTypesText => GenerateHitTypesText();

        /// <summary>
        /// Rebuilt on every read; raised when PlateFilter.SelectedLprUnits changes.
        /// </summary>
        public string SelectedUnitsText => GenerateUnitsText();

        /// <summary>
        /// Cancels the page
        /// </summary>
        public ActionCommand CancelCommand { get; }

        /// <summary>
        /// Applies new values and closes the page
        /// </summary>
        public ActionCommand DoneCommand { get; }

        /// <summary>
        /// Set filter to default
        /// </summary>
        public ActionCommand ResetDefaultCommand { get; }

        /// <summary>
        /// Command to show the units selection page.
        /// </summary>
        public ActionCommand SelectUnitsCommand { get; }

        /// <summary>
        /// Command to show the hit rules selection page.
        /// </summary>
        public ActionCommand SelectHitRulesCommand { get; }

        /// <summary>
        /// Command to show the hit type selection dialog
        /// </summary>
        public ActionCommand SelectHitTypesCommand { get; }

        /// <summary>
        /// Command to show the select report dialog
        /// </summary>
        public ActionCommand SelectReportTypeCommand { get; }

        public PlateReportFilterPageViewModel(INavigationService navigationService, IValueSelectionService valueSelectionService,
            IAllowedEntityTypeService allowedEntityTypeService, IPersistentSettingsService persistentSettingsService)
            :base(navigationService)
        {
            _allowedEntityTypeService = allowedEntityTypeService;
            _valueSelectionService = valueSelectionService;
            _persistentSettingsService = persistentSettingsService;

            CancelCommand = new ActionCommand(OnCancelCommandExecute);
            DoneCommand = new ActionCommand(OnDoneCommandExecute);
            ResetDefaultCommand = new ActionCommand(OnResetDefaultCommandExecute);
            SelectUnitsCommand = new ActionCommand(ExecuteSelectUnitsCommand);
            SelectHitRulesCommand = new ActionCommand(ExecuteSelectHitRulesCommand);
            // Only the hit types command has a can-execute check, which returns false while its
            // selection dialog sets IsBusy.
            SelectHitTypesCommand = new ActionCommand(ExecuteSelectHitTypesCommand, CanExecuteCommand);
            SelectReportTypeCommand = new ActionCommand(ExecuteSelectReportTypeCommand);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Parameters of any other type leave the completion source and the initial values as
            // they were.
            if (parameters is PlateReportFilter.Parameters typesPageParameters)
            {
                _taskCompletion = typesPageParameters.TaskCompletion;

                _initialPlateFilters = typesPageParameters.PlateFiltersInitialValue;
                _initialTimeFilter= typesPageParameters.TimeFilterInitialValue;
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            // Subscribing before Copy runs lets any change notifications raised by Copy reach the
            // view. OnNavigatedFrom removes this subscription again.
            _plateFilters.PropertyChanged += OnPlateFiltersChanged;

            // When the page is returned to from one of its sub pages, the edits already made are
            // kept; only a fresh navigation reloads the initial values.
            if (!parameters.IsNavigatingBack)
            {
                if (parameters is PlateReportFilter.Parameters typesPageParameters)
                {
                    _plateFilters.Copy(_initialPlateFilters);
                }
            }
            await base.OnNavigatedTo(parameters);
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            _plateFilters.PropertyChanged -= OnPlateFiltersChanged;
            await base.OnNavigatedFrom(parameters);
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);
            if (destroying)
            {
                // Removing a delegate that is not subscribed does nothing in C#, so it does no
                // harm if OnNavigatedFrom already detached it.
                _plateFilters.PropertyChanged -= OnPlateFiltersChanged;
            }
        }

        /// <summary>
        /// Raises the property change for the <see cref="IsHits"/> whenever a new plate report type is assigned.
        /// </summary>
        private void OnPlateFiltersChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Maps each changed filter property to the derived text or flag that depends on it.
            switch (e.PropertyName)
            {
                case nameof(PlateFilter.HitTypes):
                    {
                        RaisePropertyChanged(nameof(SelectedHitTypesText));
                        break;
                    }
                case nameof(PlateFilter.HitRules):
                    {
                        RaisePropertyChanged(nameof(HitRulesText));
                        break;
                    }
                case nameof(PlateFilter.PlateReportType):
                    {
                        RaisePropertyChanged(nameof(IsHits));
                        break;
                    }
                case nameof(PlateFilter.SelectedLprUnits):
                    {
                        RaisePropertyChanged(nameof(SelectedUnitsText));
                        break;
                    }
            }
            // Also re-raises the same name, so the wrapping properties update too. A
            // PlateReportType change, for example, raises IsHits and then PlateReportType.
            RaisePropertyChanged(e.PropertyName);
        }

        [SuppressStacktrace]
        private async void ExecuteSelectHitRulesCommand()
        {
            try
            {

                // ToList gives the sub page its own list of the current rules, or null when none
                // are set; the entity type filter comes from persistent settings.
                var parameters = new Pages.HitRulesFilter.Parameters()
                {
                    InitialSelection = _plateFilters.HitRules?.ToList(),
                    SelectedEntityTypes = _persistentSettingsService.HitRulesEntityTypesFilter
                };

                //Push the sub page
                var navResult = await NavigationService.NavigateAsyncWithResult<List<Guid>>(Pages.HitRulesFilter.Id, parameters);

                //Get hit reasons selection
                _plateFilters.HitRules = navResult.Result;
            }
            catch (Exception e)
            {
                // Exceptions are traced and swallowed here because an async void method would
                // otherwise rethrow them on the synchronization context.
                Application.Current.Trace("Failed to navigate to hit rules page", e, caller: nameof(ExecuteSelectHitRulesCommand));
            }
        }

        private bool CanExecuteCommand()
        {
            // Prevents a second selection dialog from being started while one is still open.
            return !IsBusy;
        }

        [SuppressStacktrace]
        private async void ExecuteSelectHitTypesCommand()
        {

            try
            {
                // Cleared in finally, so the command becomes usable again after success, failure
                // or an empty result.
                IsBusy = true;

                // Offers every HitType value, with the current filter selection pre-checked.
                var names = (await _valueSelectionService.Title(ResourcesProvider.GetString("STE_LABEL_HITTYPE"))//Hit Type
                    .UseDisplayNameConverter(new HitTypeToStringConverter())
                    .UseIconConverter(new HitTypeToIconConverter())
                    .SelectFromWithInitialSelection(EnumExtensions.GetValues<HitType>(), _plateFilters.HitTypes)
                    .RunWithListResult<HitType>());
                // A null result leaves the current hit types unchanged.
                if (names != null)
                {
                    _plateFilters.HitTypes = names.ToList();
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Failed to select hit types", e, caller: nameof(ExecuteSelectHitTypesCommand));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Cancel Execution - will close the page and set the defaults.
        /// </summary>
        [SuppressStacktrace]
        private void OnCancelCommandExecute()
        {
            try
            {
                // Discards every edit and returns the initial values. The task is completed before
                // the back navigation starts, and that navigation is not awaited. Calling
                // SetResult on an already completed source throws InvalidOperationException, which
                // is caught and traced below.
                _taskCompletion.SetResult(new PlateReportFilter.PlateReportFilterResults(_initialPlateFilters, _initialTimeFilter));
                NavigationService.GoBackAsync().FireAndForget();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back from filter page", e, this);
            }
        }

        /// <summary>
        /// Done Execution - will close the page and set the values.
        /// </summary>
        [SuppressStacktrace]
        private void OnDoneCommandExecute()
        {
            try
            {
                // Hands the working filter object itself, together with the time selection's
                // current result, to the waiting caller.
                _taskCompletion.SetResult(new PlateReportFilter.PlateReportFilterResults(_plateFilters, TimeFilterSelection.Result));
                NavigationService.GoBackAsync().FireAndForget();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating back from filter page", e, this);
            }
        }

        /// <summary>
        /// Reset the filter to default
        /// </summary>
        private void OnResetDefaultCommandExecute()
        {
            // Copying from a new PlateFilter restores its defaults while keeping the same instance
            // and its event subscription.
            _plateFilters.Copy(new PlateFilter());
            TimeFilterSelection.ResetToDefaultValues();
        }

        [SuppressStacktrace]
        private async void ExecuteSelectUnitsCommand()
        {
            //Unit selection
            var allowedEntityTypes = _allowedEntityTypeService.RetrieveFrom(Lantedor.Mobile.Windows.Controls.Helpers.EntityTypeTemplateHelper.PlateReportFilterEntityTypeTemplate).ToList();
            // The allowed types serve as both the default and the multi-selectable types. Because
            // the start and save keys match, the browser reopens at the root area last used for
            // this filter. These parameters are built outside the try block.
            var parameters = new Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection.Parameters
            {
                DefaultEntityTypes = allowedEntityTypes,
                MultiSelectableEntityTypes= allowedEntityTypes,
                SelectedEntityTypes = _persistentSettingsService.PlateReportEntityTypesFilter,
                ShowOfflineEntities=_persistentSettingsService.PlateReportShowOfflineEntities,
                InitialSelection = _plateFilters.SelectedLprUnits.ToList(),
                StartFromRootAreaEntityKey=LastRootAreaEntityKey,
                SaveToRootAreaEntityKey=LastRootAreaEntityKey
            };

            try
            {
                //Push the sub page
                var navResult = await NavigationService.NavigateAsyncWithResult<Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection.Results>(Lantedor.Mobile.Windows.Controls.Pages.Pages.EntityBrowserSelection.Id, parameters);

                // If the sub page returns null, neither the filter nor the settings change.
                if (navResult.Result is var result && result!=null)
                {
                    // When the result carries no entities, the previous unit selection is kept;
                    // otherwise only the entity ids are stored.
                    var units = result?.Entities;
                    if (units != null)
                        _plateFilters.SelectedLprUnits = units.Select(i=>i.Id).ToList();

                    // Persists the offline and entity type choices so the next unit browser opens
                    // with them.
                    _persistentSettingsService.PlateReportShowOfflineEntities = result.FilterShowOfflineEntities;
                    _persistentSettingsService.PlateReportEntityTypesFilter = result.FilterSelectedEntityType;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while selecting units for plate report", e, this);
            }
        }

        [SuppressStacktrace]
        private async void ExecuteSelectReportTypeCommand()
        {
            try
            {
                // Assigns through the PlateReportType setter, so the working filter raises its
                // change and OnPlateFiltersChanged refreshes IsHits.
                PlateReportType = await _valueSelectionService.Title(ResourcesProvider.GetString("STE_LABEL_TYPE"))//Type
                    .UseDisplayNameConverter(new PlateReportTypesToStringConverter())
                    .SelectFromWithInitialSelection(EnumExtensions.GetValues<PlateReportType>(), PlateReportType)
                    .RunWithResult<PlateReportType>();
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while changing the type of plate report", e, this);
            }
        }

        #region Methods

        private string GenerateUnitsText()
        {
            var lprUnits = _plateFilters.SelectedLprUnits;
            var selectedText = string.Empty;

            // A null or empty list shows "Any".
            if (lprUnits == null || !lprUnits.Any())
            {
                selectedText = ResourcesProvider.GetString("STR_ANY");//Any
            }
            else if (lprUnits.Any())
            {
                // Three selected units, for example, are formatted into the "X selected" string
                // with the count 3.
                selectedText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), lprUnits.Count); //X selected
            }

            return selectedText;
        }

        /// <summary>
        /// Generates the text that should be displayed as the value for the hit rules selection in the view model.
        /// </summary>
        /// <returns>The text that should be displayed as the value for the hit rules selection.</returns>
        private string GenerateHitRulesText()
        {
            var hitReasons = _plateFilters.HitRules;

            // The null-conditional call combined with "== true" treats a null rule list the same
            // as an empty one, which shows "Any".
            if (hitReasons?.Any() == true)
            {
                return string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), hitReasons.Count); //X selected
            }
            else
            {
                return ResourcesProvider.GetString("STR_ANY"); //Any
            }
        }

        /// <summary>
        /// Generate the hit types text base on the current selection
        /// </summary>
        /// <returns></returns>
        private string GenerateHitTypesText()
        {
            var hitTypes = _plateFilters.HitTypes;

            var hitText = "";
            // Selecting none, or selecting as many types as HitType declares, shows "All".
            if (hitTypes?.Any() != true ||
                hitTypes.Count() == Enum.GetValues(typeof(HitType)).Length)
            {
                hitText = ResourcesProvider.GetString("STR_ALL"); //All
            }
            else if (hitTypes.Count() == 1)
            {
                // A single selected type is shown by its display name rather than as a count.
                hitText = new HitTypeToStringConverter().Convert(hitTypes.FirstOrDefault());
            }
            else
            {
                // Any other count, such as two types, is formatted into "X selected" with that
                // number.
                hitText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), hitTypes.Count()); //X selected
            }

            return hitText;
        }

    #endregion
  }
}
