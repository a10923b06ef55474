/*
 * Backs a modal page where the user picks which entity types to show and whether offline entities
 * appear, then hands the choice back to whoever opened it. The opener passes a
 * TaskCompletionSource, the default types and the current filter in the navigation parameters, and
 * InitializeAsync stores them. Done completes that task with an EntityBrowserFilterResult, while
 * Cancel completes it with null, each before navigating back. Assigning SelectedEntityTypes
 * refreshes the summary text through the property-changed callback, and all commands share IsBusy
 * as their can-execute gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using static Lantedor.Mobile.Interfaces.Pages.EntityBrowserFilter;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public class EntityBrowserFiltersPageViewModel : PageViewModelBase
    {
        #region Fields

        private IValueSelectionService _valueSelectionService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        /// <summary>
        /// Supplied by the opener and null until InitializeAsync receives page parameters, which is
        /// why each completion uses a null-conditional call.
        /// </summary>
        private TaskCompletionSource<EntityBrowserFilterResult> _taskCompletion;
        /// <summary>
        /// Full list of types offered by the picker; it is also the fallback selection and the
        /// reference for deciding when the summary reads as all types.
        /// </summary>
        private List<string> _defaultEntityTypes;
        private List<string> _selectedEntityTypes;
        private string _selectedEntityTypesText;
        private bool _showOfflineEntities;
        private bool _canShowOfflineEntities = false;

        #endregion

        #region Properties

        public List<string> SelectedEntityTypes
        {
            get => _selectedEntityTypes;
            // Assignments pass OnSelectedEntityTypesPropertyChanged to SetProperty, which rebuilds
            // SelectedEntityTypesText.
            set => SetProperty(ref _selectedEntityTypes, value, OnSelectedEntityTypesPropertyChanged);
        }

        public string SelectedEntityTypesText
        {
            get => _selectedEntityTypesText;
            set => SetProperty(ref _selectedEntityTypesText, value);
        }

        public bool ShowOfflineEntities
        {
            get => _showOfflineEntities;
            set => SetProperty(ref _showOfflineEntities, value);
        }

        public bool CanShowOfflineEntities
        {
            get => _canShowOfflineEntities;
            set => SetProperty(ref _canShowOfflineEntities, value);
        }

        public ActionCommand CancelCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand ResetDefaultCommand { get; }
        public ActionCommand SelectEntityTypesCommand { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="scClient">Security Center client</param>
        /// <param name="valueSelectionService">Value selection service.</param>
        public EntityBrowserFiltersPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient scClient,
            IValueSelectionService valueSelectionService)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;
            _valueSelectionService = valueSelectionService;

            CancelCommand = new ActionCommand(OnCancelCommandExecute, OnCommandCanExecute);
            DoneCommand = new ActionCommand(OnDoneCommandExecute, OnCommandCanExecute);
            ResetDefaultCommand = new ActionCommand(OnResetDefaultCommandExecute, OnCommandCanExecute);
            SelectEntityTypesCommand = new ActionCommand(OnSelectEntityTypesCommandExecute, OnCommandCanExecute);

            // The advanced setting named CanShowOfflineEntities can disable the option; when it is
            // false the offline toggle is also forced off, and when the setting is absent the
            // option stays available.
            if (_workspaceSecurityCenterClient.AdvancedSettings.TryGetValue(nameof(CanShowOfflineEntities), out bool canShowOfflineEntities))
            {
                CanShowOfflineEntities = canShowOfflineEntities;
                if (!canShowOfflineEntities)
                    ShowOfflineEntities = false;
            }
            else
                CanShowOfflineEntities = true;
        }

        #endregion

        #region Methods

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            if (parameters is Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                _defaultEntityTypes = pageParameters.DefaultEntityTypes;
                var selectedEntities = pageParameters.SelectedEntityTypes;

                // An absent or empty selection falls back to a copy of the defaults, so later
                // edits to the selection never alter _defaultEntityTypes.
                SelectedEntityTypes = selectedEntities != null && selectedEntities.Any()
                    ? selectedEntities
                    : _defaultEntityTypes.ToList();

                // The incoming offline flag is ignored when the option is disabled, keeping the
                // value the constructor forced to false.
                if (CanShowOfflineEntities)
                    ShowOfflineEntities = pageParameters.ShowOfflineEntities;
            }
        }

        #region Command actions

        private void OnCancelCommandExecute()
        {
            IsBusy = true;
            try
            {
                // A null result tells the awaiting caller the filter was cancelled; TrySetResult
                // does nothing if the task has already completed.
                _taskCompletion?.TrySetResult(null);
                NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Gates all four commands on IsBusy.
        /// </summary>
        private bool OnCommandCanExecute()
        {
            return !IsBusy;
        }

        private void OnDoneCommandExecute()
        {
            IsBusy = true;
            try
            {
                // The result carries the live SelectedEntityTypes list, not a copy.
                _taskCompletion?.TrySetResult(new EntityBrowserFilterResult()
                {
                    ShowOfflineEntities = ShowOfflineEntities,
                    SelectedEntityTypes = SelectedEntityTypes
                });
                NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Restores a fresh copy of the defaults and turns offline entities off even when the
        /// option is allowed.
        /// </summary>
        private void OnResetDefaultCommandExecute()
        {
            SelectedEntityTypes = _defaultEntityTypes.ToList();
            ShowOfflineEntities = false;
        }

        private async void OnSelectEntityTypesCommandExecute()
        {
            IsBusy = true;
            try
            {
                // Opens a picker titled with the localized entity-types string, listing the
                // defaults by friendly name and preselecting the current choice; a null result
                // leaves the selection as it was.
                var entityTypesResult = await _valueSelectionService.Title(ResourcesProvider.GetString("STR_ENTITY_TYPES"))
                    .UseDisplayNameConverter<string>(new EntityTypeToStringConverter())
                    .SelectFromWithInitialSelection(_defaultEntityTypes, SelectedEntityTypes)
                    .RunWithListResult<string>();

                if (entityTypesResult != null)
                {
                    SelectedEntityTypes = entityTypesResult.ToList();
                    // Refreshes the summary text explicitly, in addition to the refresh triggered
                    // through the setter callback.
                    UpdateEntityTypesText();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        private void OnSelectedEntityTypesPropertyChanged()
        {
            UpdateEntityTypesText();
        }

        /// <summary>
        /// Chooses the summary: the localized all string when nothing is selected or every default
        /// is selected, the single type's friendly name when there is one, and otherwise the
        /// formatted count. With defaults A, B and C, selecting A, B and C gives all, selecting B
        /// gives B's name, and selecting A and C formats the count 2.
        /// </summary>
        private void UpdateEntityTypesText()
        {
            if (SelectedEntityTypes == null || !SelectedEntityTypes.Any()
                || _defaultEntityTypes.All(i => SelectedEntityTypes.Contains(i)))
                SelectedEntityTypesText = ResourcesProvider.GetString("STR_ALL");
            else if (SelectedEntityTypes.Count == 1)
                SelectedEntityTypesText = SelectedEntityTypes.FirstOrDefault().GetFriendlyName();
            else
                SelectedEntityTypesText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), SelectedEntityTypes.Count);
        }
        #endregion
    }
}
