/*
 * Edits a working copy of the map filter (offline users flag and entity types) and returns the
 * result through a TaskCompletionSource supplied in the navigation parameters. InitializeAsync
 * takes the source, the default entity types and the initial filter, copies the initial filter
 * into the working one and starts listening to its changes. Those changes are re-raised as this
 * view model's own property changes; the handler is removed on navigating away and re-attached on
 * navigating back. Done returns the working filter, Cancel the initial one, and both then go back.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Converters;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Maps.Pages.ViewModels
{
    internal class MapFilterPageViewModel : PageViewModelBase
    {
        private IValueSelectionService _valueSelectionService;
        /// <summary>
        /// Working copy that the page edits; because values are copied into it, the caller's
        /// initial filter is not changed by edits.
        /// </summary>
        private MapPageFilter _mapPageFilter = new MapPageFilter();
        /// <summary>
        /// Kept untouched so Cancel can hand it back; stays null when no initial filter was passed.
        /// </summary>
        private MapPageFilter _initialMapPageFilter;
        /// <summary>
        /// Replaced in InitializeAsync when parameters supply one; the constructor's instance only
        /// keeps Done and Cancel from failing without parameters.
        /// </summary>
        private TaskCompletionSource<MapPageFilter> _taskCompletion;
        /// <summary>
        /// Both the list offered by the selector and the reference set that decides when the text
        /// reads "All".
        /// </summary>
        private List<string> _defaultEntityTypes;
        private string _selectedEntityTypesText;

        public ActionCommand CancelCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand ResetDefaultCommand { get; }
        public ActionCommand EntityTypesSelectorCommand { get; }

        /// <summary>
        /// Only Done and Cancel are gated on IsBusy; Reset and the type selector are always
        /// executable.
        /// </summary>
        private bool CanExecuteCommand() => !IsBusy;

        public string SelectedEntityTypesText
        {
            get => _selectedEntityTypesText;
            set => SetProperty(ref _selectedEntityTypesText, value);
        }

        /// <summary>
        /// Pass-through to the working filter; change notification comes from the filter's own
        /// PropertyChanged, relayed by OnMapFilterPropertyChanged.
        /// </summary>
        public bool ShowOfflineUsers
        {
            get => _mapPageFilter.ShowOfflineUsers;
            set => _mapPageFilter.ShowOfflineUsers = value;
        }

        public List<string> SelectedEntityTypes
        {
            get => _mapPageFilter.SelectedEntityTypes;
            set => _mapPageFilter.SelectedEntityTypes = value;
        }

        public MapFilterPageViewModel(
            INavigationService navigationService,
            IValueSelectionService valueSelectionService)
            : base(navigationService)
        {
            _valueSelectionService = valueSelectionService;

            _taskCompletion = new TaskCompletionSource<MapPageFilter>();

            DoneCommand = new ActionCommand(OnCommandDoneExecute, CanExecuteCommand);
            CancelCommand = new ActionCommand(OnCommandCancelExecute, CanExecuteCommand);
            ResetDefaultCommand = new ActionCommand(OnResetDefaultCommandExecute);
            EntityTypesSelectorCommand = new ActionCommand(OnEntityTypesSelectorCommandExecute);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Subscribed before Copy below, so any changes the copy raises already refresh
            // SelectedEntityTypesText.
            _mapPageFilter.PropertyChanged += OnMapFilterPropertyChanged;

            if (parameters is MapFilter.Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                _defaultEntityTypes = pageParameters.DefaultEntityTypes;
                _initialMapPageFilter = pageParameters.InitialFilter;
            }

            if (_initialMapPageFilter != null)
            {
                _mapPageFilter.Copy(_initialMapPageFilter);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // InitializeAsync already subscribed on first arrival, so only a return from another
            // page re-attaches, matching the removal in OnNavigatedFrom and avoiding a double
            // subscription.
            if (parameters.IsNavigatingBack)
            {
                _mapPageFilter.PropertyChanged += OnMapFilterPropertyChanged;
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            _mapPageFilter.PropertyChanged -= OnMapFilterPropertyChanged;
        }

        private void OnMapFilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Works because the view model's pass-through properties share the filter's
                // property names.
                case nameof(SelectedEntityTypes):
                    UpdateEntityTypesText();
                    break;
            }

            // Re-raising under the same name refreshes bindings to ShowOfflineUsers and
            // SelectedEntityTypes on this view model.
            RaisePropertyChanged(e.PropertyName);
        }

        private void OnCommandCancelExecute()
        {
            try
            {
                IsBusy = true;
                // Returns the initial filter (possibly null), discarding edits; TrySetResult keeps
                // a second press from throwing.
                _taskCompletion.TrySetResult(_initialMapPageFilter);
                NavigationService
                    .GoBackAsync()
                    .FireAndForget();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating cancel from map option page", e, this);
            }
            finally
            {
                // Navigation is fire-and-forget, so IsBusy drops back right away, not when the
                // page has left.
                IsBusy = false;
            }
        }

        private void OnCommandDoneExecute()
        {
            try
            {
                IsBusy = true;
                // Hands back the working filter instance itself, not a copy.
                _taskCompletion.TrySetResult(_mapPageFilter);
                NavigationService
                    .GoBackAsync()
                    .FireAndForget();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating Done from map option page", e, this);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OnEntityTypesSelectorCommandExecute()
        {
            try
            {
                IsBusy = true;

                // Offers the default types with the current selection preselected, shows them
                // through the entity type converter, and awaits the chosen list.
                var entityTypesResult = await _valueSelectionService
                    .Title(ResourcesProvider.GetString("STR_ENTITY_TYPES"))
                    .UseDisplayNameConverter<string>(new EntityTypeToStringConverter())
                    .SelectFromWithInitialSelection(_defaultEntityTypes, SelectedEntityTypes)
                    .RunWithListResult<string>();

                // A null result leaves the current selection unchanged.
                if (entityTypesResult != null)
                {
                    // ToList stores a fresh list, so the selector's result and the defaults are
                    // not shared with the filter.
                    SelectedEntityTypes = entityTypesResult.ToList();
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

        private void UpdateEntityTypesText()
        {
            // Example with defaults [A, B, C]: null or [] gives "All"; [A, B, C] or any superset
            // also gives "All"; [B] gives B's friendly name; [A, B] formats STR_X_SELECTED with 2.
            bool noEntitiesSelected = SelectedEntityTypes is null || SelectedEntityTypes.Any() == false;
            bool selectedEntitiesContainAllDefaultEntities = !noEntitiesSelected && _defaultEntityTypes.All(i => SelectedEntityTypes.Contains(i));
            if (noEntitiesSelected || selectedEntitiesContainAllDefaultEntities)
            {
                SelectedEntityTypesText = ResourcesProvider.GetString("STR_ALL");
            }
            else if (SelectedEntityTypes.Count == 1)
            {
                SelectedEntityTypesText = EntityTypesHelper.GetFriendlyName(SelectedEntityTypes.FirstOrDefault());
            }
            else
            {
                SelectedEntityTypesText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), SelectedEntityTypes.Count);
            }
        }

        private void OnResetDefaultCommandExecute()
        {
            ShowOfflineUsers = false;
            // Assigns the defaults list instance itself, so an in-place change to
            // SelectedEntityTypes would also change the defaults.
            SelectedEntityTypes = _defaultEntityTypes;
        }
    }
}
