/*
 * Drives the hit rules filter page. The caller passes a TaskCompletionSource in HitRulesFilter
 * parameters and awaits it. Apply completes it with the rule ids selected in the entity browser,
 * and Cancel completes it with the selection the caller passed in. A pane of four rule types can
 * be toggled, but one always stays selected; closing the pane pushes a changed type list to the
 * browser and saves it in the persistent settings. Search text reaches the browser through a
 * debounced action.
 */
using Lantedor.Mobile.Core;
using Lantedor.Resources;
using static Lantedor.Mobile.AutoVu.Pages.Pages;
using Lantedor.Enums;
using Lantedor.Extensions;
using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Domain;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    public class HitRulesFilterPageViewModel : PageViewModelBase
    {
        private readonly IToastMessageService _toastMessageService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        /// <summary>
        /// The type list last applied to the browser; Refresh compares the current selection with
        /// it element by element.
        /// </summary>
        private List<string> _lastFilters = default;

        /// <summary>
        /// Copied from the parameters so Cancel can hand back what the caller started with; it
        /// stays null if none was passed.
        /// </summary>
        private List<Guid> _initialSelection = default;

        /// <summary>
        /// Completed by Apply or Cancel; TrySetResult leaves the first result in place if the task
        /// is already completed.
        /// </summary>
        private TaskCompletionSource<List<Guid>> _taskCompletion;

        private EntityBrowserCtlViewModel _entityBrowser;
        private ObservableCollection<SelectableView> _hitRuleTypes;
        private bool _isFiltersPaneVisible;
        private string _searchString;
        private string _selectedHitTypes;
        private DomainObject _selectedDomain;
        private DomainObject _selectedFilterDomain;

        public EntityBrowserCtlViewModel EntityBrowser { get => _entityBrowser; set => SetProperty(ref _entityBrowser, value); }

        public ObservableCollection<SelectableView> HitRuleTypes { get => _hitRuleTypes; set => SetProperty(ref _hitRuleTypes, value); }

        public bool IsFiltersPaneVisible { get => _isFiltersPaneVisible; set => SetProperty(ref _isFiltersPaneVisible, value); }

        /// <summary>
        /// Each change calls DebouncedSearch, which wraps UpdateSearch.
        /// </summary>
        public string SearchString { get => _searchString; set => SetProperty(ref _searchString, value, DebouncedSearch); }

        public string SelectedHitTypes { get => _selectedHitTypes; set => SetProperty(ref _selectedHitTypes, value); }

        /// <summary>
        /// The domain the browser lists.
        /// </summary>
        public DomainObject SelectedDomain { get => _selectedDomain; set => SetProperty(ref _selectedDomain, value); }

        /// <summary>
        /// The domain picked in the search criteria to narrow the list.
        /// </summary>
        public DomainObject SelectedFilterDomain { get => _selectedFilterDomain; set => SetProperty(ref _selectedFilterDomain, value); }

        public ActionCommand ApplyCommand { get; }

        public ActionCommand CancelCommand { get; }

        public ActionCommand EditHitRulesTypesFiltersCommand { get; }

        public Action DebouncedSearch { get; set; }

        public ActionCommand<SelectableView> FilterItemTapCommand { get; }

        public HitRulesFilterPageViewModel(INavigationService navigationService, IToastMessageService toastMessageService, IPersistentSettingsService persistentSettingsService)
            : base(navigationService)
        {
            _persistentSettingsService = persistentSettingsService;

            Title = ResourcesProvider.GetString("STE_LABEL_HIT_RULES");
            _toastMessageService = toastMessageService;

            FilterItemTapCommand = new ActionCommand<SelectableView>(ExecuteFilterItemTapCommand);
            CancelCommand = new ActionCommand(ExecuteCancelCommand, OnCommandCanExecute);
            EditHitRulesTypesFiltersCommand = new ActionCommand(ExecuteEditHitRulesTypesFiltersCommand);
            DebouncedSearch = Lantedor.Extensions.Extensions.Debounce(UpdateSearch, 500);
            ApplyCommand = new ActionCommand(ExecuteApplyCommand, OnCommandCanExecute);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            if (parameters is HitRulesFilter.Parameters p)
            {
                _taskCompletion = p.TaskCompletion;
                _initialSelection = p.InitialSelection?.ToList();
                // The browser lists the rules of the types saved, with those picked before selected.
                EntityBrowser?.Configure(p);

                // With no saved type list or an empty one, all four types start selected.
                // Otherwise each type is selected only if its key is in the list; for example,
                // ["Permits"] selects only Permits.
                var selectAll = p.SelectedEntityTypes == null || p.SelectedEntityTypes.Count < 1;

                HitRuleTypes = new ObservableCollection<SelectableView>
                {
                    new SelectableView(
                        ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_HOTLIST_RULE"),
                        Icons.Hotlist,
                        "Hotlists"
                    )
                    {
                        IsSelected = selectAll || p.SelectedEntityTypes.Contains("Hotlists"),
                        FilterItemTapCommand = FilterItemTapCommand
                    },
                    new SelectableView(
                        ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_OVERTIME_RULE"),
                        Icons.Overtime,
                        "OvertimeRules"
                    )
                    {
                        IsSelected = selectAll || p.SelectedEntityTypes.Contains("OvertimeRules"),
                        FilterItemTapCommand = FilterItemTapCommand
                    },
                    new SelectableView(
                        ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_PERMIT"),
                        Icons.Parkingpermit,
                        "Permits"
                    )
                    {
                        IsSelected = selectAll || p.SelectedEntityTypes.Contains("Permits"),
                        FilterItemTapCommand = FilterItemTapCommand
                    },
                    new SelectableView(
                        ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_PERMIT_RESTRICTION_RULE"),
                        Icons.RestrictionRule,
                        "PermitRules"
                    )
                    {
                        IsSelected = selectAll || p.SelectedEntityTypes.Contains("PermitRules"),
                        FilterItemTapCommand = FilterItemTapCommand
                    }
                };

                // Seeding _lastFilters with the starting selection lets Refresh skip the reload
                // when the pane is closed with nothing toggled.
                var newFilters = HitRuleTypes.Where(x => x.IsSelected).Select(x => x.EntityType).ToList();
                _lastFilters = newFilters;
            }

            UpdateSelectedHitTypesText();
        }


        /// <summary>
        /// Both Apply and Cancel are disabled while IsBusy is true.
        /// </summary>
        private bool OnCommandCanExecute()
        {
            return !IsBusy;
        }

        /// <summary>
        /// Returns the ids of all entities selected in the browser. It returns null, not an empty
        /// list, when none are selected.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            IsBusy = true;

            try
            {
                try
                {
                    _taskCompletion.TrySetResult(EntityBrowser.SelectedItems.Any()
                        ? new List<Guid>(EntityBrowser.SelectedItems.Select(x => x.Entity.Id))
                        : null);
                }
                catch (Exception e)
                {
                    Application.Current.Trace("Failed to navigate back from hit rules filter page after pressing apply", e);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Hands back the initial selection, which is null if none was passed; the browser's
        /// current selection is discarded.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            IsBusy = true;

            try
            {
                try
                {
                    _taskCompletion.TrySetResult(_initialSelection);
                }
                catch (Exception e)
                {
                    Application.Current.Trace("Failed to navigate back from hit rules filter page after cancelling", e);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Toggles a type, but reverts the toggle and shows a toast when it would leave no type
        /// selected. The browser is not refreshed here; that waits until the pane closes.
        /// </summary>
        private void ExecuteFilterItemTapCommand(SelectableView item)
        {
            item.IsSelected = !item.IsSelected;

            if (HitRuleTypes.All(x => !x.IsSelected))
            {
                item.IsSelected = true;
                _toastMessageService.DisplayShortToast(ResourcesProvider.GetString("STR_SELECTION_REQUIRED"));
            }

            UpdateSelectedHitTypesText();
        }

        /// <summary>
        /// Closing the pane applies type changes to the browser through Refresh; opening it only
        /// updates the summary text.
        /// </summary>
        private void ExecuteEditHitRulesTypesFiltersCommand()
        {
            IsFiltersPaneVisible = !IsFiltersPaneVisible;

            if (!IsFiltersPaneVisible)
                Refresh();

            UpdateSelectedHitTypesText();
        }

        /// <summary>
        /// The search criteria are the rule types: their pane opens, from the search field as
        /// from the types header.
        /// </summary>
        public void ShowSearchCriteria(bool fromSearchField = false)
        {
            IsFiltersPaneVisible = true;
        }

        public Task ShowSearchCriteriaAsync()
        {
            ShowSearchCriteria();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the rule types pane, which applies the types chosen, as the types header does.
        /// </summary>
        public Task HideSearchCriteriaAsync()
        {
            if (IsFiltersPaneVisible)
                ExecuteEditHitRulesTypesFiltersCommand();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the all-rules label when every type is selected; otherwise it joins the display
        /// names of the selected types with ", ".
        /// </summary>
        private void UpdateSelectedHitTypesText()
        {
            var r = HitRuleTypes.Where(x => x.IsSelected).ToList();

            if (r.Count == HitRuleTypes.Count)
            {
                SelectedHitTypes = ResourcesProvider.GetString("STE_LABEL_ALL_RULES");
            }
            else
            {
                SelectedHitTypes = string.Join(", ", r.Select(x => x.Name));
            }
        }

        /// <summary>
        /// Passes the current text to the browser and reloads it; it does nothing while no browser
        /// is set.
        /// </summary>
        private void UpdateSearch()
        {
            if (EntityBrowser == null)
                return;

            EntityBrowser.SearchText = SearchString;
            EntityBrowser.RefreshCommand.Execute();
            UpdateSelectedHitTypesText();
        }

        private void Refresh()
        {
            if (EntityBrowser == null)
                return;

            var newFilters = HitRuleTypes.Where(x => x.IsSelected).Select(x => x.EntityType).ToList();

            // An unchanged type list skips both the reload and the save; for example, toggling
            // Permits off and back on before closing gives an equal list.
            if (_lastFilters != null && _lastFilters.SequenceEqual(newFilters))
                return;

            EntityBrowser.SelectedEntityTypes = newFilters;
            EntityBrowser.RefreshCommand.Execute();
            _lastFilters = newFilters;
            // The list that was just applied is also written to the persistent settings.
            _persistentSettingsService.HitRulesEntityTypesFilter = _lastFilters;
        }
    }
}
