/*
 * Lets the user view, refresh, change and reset the active threat level held by a shared service,
 * asking for confirmation before each change. The constructor subscribes to the service's
 * PropertyChanged event and Destroy removes that handler. Service refresh state drives IsBusy, and
 * changes to the selected level re-evaluate whether a reset is possible, mirrored in CanReset.
 * Selecting a level and resetting both go through OnCommandSelectLevelExecute, which shows a
 * dialog, applies the level by id, logs it and navigates back, or logs the failure and shows an
 * error alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Attributes;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.ViewModels
{
    [PrivilegeUsage("{08d9fcba-ecad-4b75-b7e3-9acb8b27ba4b}")]
    public sealed class ThreatLevelsPageViewModel : PageViewModelBase
    {
        private readonly IThreatLevelService _threatLevelService;
        private readonly IPageDialogService _pageDialogService;

        /// <summary>
        /// Mirrors ResetCommand.CanExecute() so the view can bind to it; it is recomputed in the
        /// constructor and whenever the service reports a new selected level.
        /// </summary>
        private bool _canReset;

        public bool CanReset
        {
            get => _canReset;
            set => SetProperty(ref _canReset, value);
        }

        public ActionCommand RefreshCommand { get; }

        public ActionCommand<ThreatLevelModel> SelectLevelCommand { get; }

        public ActionCommand ResetCommand { get; }

        public ActionCommand CancelCommand { get; }

        public ThreatLevelsPageViewModel(IThreatLevelService threatLevelService, IPageDialogService pageDialogService, INavigationService navigationService)
            : base(navigationService)
        {
            _threatLevelService = threatLevelService;
            // This subscription keeps IsBusy and CanReset in step with the service; Destroy
            // removes the handler so the service's event no longer references this view model.
            _threatLevelService.PropertyChanged += OnThreatLevelServicePropertyChanged;

            _pageDialogService = pageDialogService;

            RefreshCommand = new ActionCommand(OnRefreshCommandExecute, OnRefreshCommandCanExecute);
            ResetCommand = new ActionCommand(OnResetCommandExecute, OnResetCommandCanExecute);
            SelectLevelCommand = new ActionCommand<ThreatLevelModel>(OnCommandSelectLevelExecute);
            CancelCommand = new ActionCommand(OnCancelCommandExecute);

            // The initial reset state is computed here because no SelectedThreatLevel change event
            // arrives for a level that was already selected before the page opened.
            ResetCommand.RaiseCanExecuteChanged();
            CanReset = ResetCommand.CanExecute();
        }

        /// <summary>
        /// The handler is removed only when destroying is true, and the finally block makes sure
        /// base cleanup runs even if removing it throws.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            try
            {
                if (destroying)
                {
                    if (_threatLevelService != null)
                    {
                        _threatLevelService.PropertyChanged -= OnThreatLevelServicePropertyChanged;
                    }
                }
            }
            finally
            {
                base.Destroy(destroying);
            }
        }

        /// <summary>
        /// Each read builds a new read-only wrapper over the service's collection, so the view sees
        /// the service's additions and removals but cannot change the list itself.
        /// </summary>
        public IList<ThreatLevelModel> ThreatLevels => new ReadOnlyObservableCollection<ThreatLevelModel>(_threatLevelService?.ThreatLevels);

        private async void OnCancelCommandExecute()
        {
            await NavigationService.GoBackAsync();
        }

        private void OnThreatLevelServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsRefreshing and SelectedThreatLevel are acted on; other property changes from
            // the service are ignored.
            if (e.PropertyName == nameof(IThreatLevelService.IsRefreshing))
            {
                IsBusy = _threatLevelService.IsRefreshing;
            }
            else if (e.PropertyName == nameof(IThreatLevelService.SelectedThreatLevel))
            {
                ResetCommand.RaiseCanExecuteChanged();
                CanReset = ResetCommand.CanExecute();
            }
        }

        private bool OnRefreshCommandCanExecute()
        {
            return !_threatLevelService.IsRefreshing;
        }

        private void OnRefreshCommandExecute()
        {
            _threatLevelService.RefreshAsync();
        }

        private void OnResetCommandExecute()
        {
            // Reset reuses the selection path with ThreatLevelModel.None, so it shows the same
            // confirmation dialog and navigates back in the same way.
            OnCommandSelectLevelExecute(ThreatLevelModel.None);
            Application.Current.Trace("Information", "Threat level reset", string.Empty, this);
        }

        private bool OnResetCommandCanExecute()
        {
            // Reset is unavailable when there is no service or no selected level, and also when
            // the selected level is already None.
            if (_threatLevelService?.SelectedThreatLevel == null)
                return false;

            return _threatLevelService.SelectedThreatLevel != ThreatLevelModel.None;
        }

        private async void OnCommandSelectLevelExecute(ThreatLevelModel level)
        {
            try
            {
                // Choosing the level that is already active does nothing: no dialog, no service
                // call and no navigation.
                if (_threatLevelService != null && level != _threatLevelService.SelectedThreatLevel)
                {
                    var answer = await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_MESSAGE_CHANGE_THREAT_LEVEL", true), string.Format(ResourcesProvider.GetString("STR_CHANGETHREATLEVEL_CONFIRMATION", true), level.Name), ResourcesProvider.GetString("STR_YES", true), ResourcesProvider.GetString("STR_NO", true));

                    if (answer)
                    {
                        // If this call throws, the trace and navigation are both skipped and
                        // control goes to the catch below. Navigation back happens only after the
                        // new level has been applied.
                        await _threatLevelService.SetActiveThreatLevelAsync(level.Id);

                        Application.Current.Trace("Information", "Changed threat level", $"New threat level: {level.Name} ({level.Id}) - {level.Color}", this);

                        await NavigationService.GoBackAsync();
                    }
                }
            }
            catch (Exception e)
            {
                // The method is async void, so errors are caught here and not by the command. The
                // user sees a generic error alert and stays on the page.
                Application.Current.Trace("An error has occurred while changing threat level", e, this);
                await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR", true), ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES", true), ResourcesProvider.GetString("STR_OK", true));
            }
        }
    }
}
