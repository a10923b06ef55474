/*
 * Lists saved logins from the login history and hands the one the user picks back to whoever
 * opened the page, by completing a TaskCompletionSource that arrives in the navigation parameters.
 * The constructor builds the list and marks the history's latest entry as current. OnNavigatedTo
 * then decides whether that current entry may be chosen again, and swaps in the caller's
 * completion source. Selecting an entry only sets the task result, while closing navigates back.
 * An options action sheet lets the user set or clear an alias or remove an entry; a removal
 * rebuilds the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Xamarin.Forms;
using static Lantedor.Mobile.Application.Pages.Pages;

namespace Lantedor.Mobile.Application.Pages.Login.ViewModels
{
    public class LoginEventArgs : EventArgs
    {
        public bool ShouldFocus { get; set; }

        public LoginEventArgs(bool shouldFocus)
        {
            this.ShouldFocus = shouldFocus;
        }
    }

    public class ServerPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Each label is looked up once per instance. The action-sheet result is matched against
        /// these same strings, so the option labels must differ from each other and from the cancel
        /// label.
        /// </summary>
        private readonly string LABEL_REMOVE = ResourcesProvider.GetString("STE_LABEL_REMOVE");
        private readonly string LABEL_SET_ALIAS = ResourcesProvider.GetString("STE_LABEL_SET_ALIAS");
        private readonly string LABEL_CLEAR_ALIAS = ResourcesProvider.GetString("STE_LABEL_CLEAR_ALIAS");
        private readonly string LABEL_OPTIONS = ResourcesProvider.GetString("STR_OPTIONS");
        private readonly string LABEL_APPLY = ResourcesProvider.GetString("STR_APPLY");
        private readonly string LABEL_CANCEL = ResourcesProvider.GetString("STR_CANCEL");

        /// <summary>
        /// The constructor creates this source, and OnNavigatedTo replaces it with the one from the
        /// page parameters. A selection therefore reaches the caller's task only after navigation
        /// has delivered it.
        /// </summary>
        private TaskCompletionSource<LoginInfo> _taskCompletion;
        private ObservableCollection<LoginInfoItem> _priorLoginInfos;
        private readonly ILoginHistory _loginHistory;
        private readonly IPageDialogService _pageDialogService;
        /// <summary>
        /// When false, the entry marked current can neither be selected nor removed through the
        /// options sheet.
        /// </summary>
        private bool _enableCurrentConnection;

        public bool EnableCurrentConnection
        {
            get => _enableCurrentConnection;
            private set => SetProperty(ref _enableCurrentConnection, value);
        }

        public ObservableCollection<LoginInfoItem> PriorLoginInfos
        {
            get => _priorLoginInfos;
            private set => SetProperty(ref _priorLoginInfos, value);
        }

        public ActionCommand<LoginInfoItem> ServerSelectedCommand { get; }

        public ActionCommand<LoginInfoItem> OptionsRequestedCommand { get; }

        public ActionCommand<LoginInfoItem> CloseDialogCommand { get; }

        public ServerPageViewModel(ILoginHistory loginHistory, IPageDialogService pageDialogService, INavigationService navigationService) : base(navigationService)
        {
            ServerSelectedCommand = new ActionCommand<LoginInfoItem>(loginInfoItem => OnServerSelectedCommandExecuteAsync(loginInfoItem), OnServerSelectedCommandCanExecute);
            OptionsRequestedCommand = new ActionCommand<LoginInfoItem>(loginInfoItem => OnOptionsRequestedCommandExecuteAsync(loginInfoItem));
            // This command ignores its item and only navigates back; it never completes the
            // selection task.
            CloseDialogCommand = new ActionCommand<LoginInfoItem>(async loginInfoItem => await OnCompletedCommandExecuteAsync(loginInfoItem));

            _taskCompletion = new TaskCompletionSource<LoginInfo>();
            _loginHistory = loginHistory;
            _pageDialogService = pageDialogService;

            // The history loads before OnNavigatedTo runs, so IsCurrent depends on the history
            // alone and not on the parameters.
            LoadHistory();
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Any other parameter type keeps the defaults: EnableCurrentConnection stays false and
            // the constructor's completion source stays in place.
            if (parameters is Server.Parameters pageParameters)
            {
                EnableCurrentConnection = pageParameters.EnableCurrentConnection;
                _taskCompletion = pageParameters.TaskCompletion;
            }
        }

        private void LoadHistory()
        {
            // Assigning a new collection raises a change for PriorLoginInfos as a whole, so bound
            // views rebind instead of receiving item-by-item updates.
            PriorLoginInfos = new ObservableCollection<LoginInfoItem>();
            foreach (var loginInfo in _loginHistory?.Items)
            {
                // Exactly the entries that compare equal with == to the history's Latest are
                // flagged as current.
                PriorLoginInfos.Add(new LoginInfoItem { Info = loginInfo, IsCurrent = loginInfo == _loginHistory?.Latest });
            }
        }

        private Task OnCompletedCommandExecuteAsync(LoginInfoItem loginInfoItem)
        {
            return NavigationService.GoBackAsync(default, default, true);
        }

        private bool OnServerSelectedCommandCanExecute(LoginInfoItem loginInfoItem)
        {
            // Example: with EnableCurrentConnection false, the current item yields false and any
            // other item yields true. A null item yields false, because null == false evaluates to
            // false.
            return EnableCurrentConnection || loginInfoItem?.IsCurrent == false;
        }

        private void OnServerSelectedCommandExecuteAsync(LoginInfoItem loginInfoItem)
        {
            try
            {
                // TrySetResult returns false without throwing once the task already has a result,
                // so only the first selection reaches the caller. A null item completes the task
                // with null.
                _taskCompletion?.TrySetResult(loginInfoItem?.Info);
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating back with selection from Servers page", ex, this);
            }
        }

        private async void OnOptionsRequestedCommandExecuteAsync(LoginInfoItem loginInfoItem)
        {
            if (loginInfoItem == null)
                return;

            string[] options;
            // Example: a current entry with an alias, while the current connection is disabled,
            // offers Clear and Set. A non-current entry without an alias offers Set and Remove.
            if (loginInfoItem.IsCurrent && !EnableCurrentConnection)
            {
                options = loginInfoItem.Info.HasAlias ? new[] { LABEL_CLEAR_ALIAS, LABEL_SET_ALIAS } : new[] { LABEL_SET_ALIAS };
            }
            else
            {
                options = loginInfoItem.Info.HasAlias ? new[] { LABEL_CLEAR_ALIAS, LABEL_SET_ALIAS, LABEL_REMOVE } : new[] { LABEL_SET_ALIAS, LABEL_REMOVE };
            }

            // The cancel label, or a null result, matches none of the branches below, so the sheet
            // closes with no change.
            var result = await _pageDialogService.DisplayActionSheetAsync(LABEL_OPTIONS, LABEL_CANCEL, null, options);
            if (result == LABEL_SET_ALIAS)
            {
                await SetDirectoryAlias(loginInfoItem);
            }
            else if (result == LABEL_CLEAR_ALIAS)
            {
                // Passing null as the alias clears it.
                _loginHistory.SetAlias(loginInfoItem.Info, null);
            }
            else if (result == LABEL_REMOVE)
            {
                RemoveLoginFromHistory(loginInfoItem.Info);
                // Rebuilding recreates every item and recomputes IsCurrent against the history's
                // Latest after the removal.
                LoadHistory();
            }
        }

        private void RemoveLoginFromHistory(LoginInfo loginInfo)
        {
            _loginHistory?.Remove(loginInfo);
        }

        private async Task<bool> SetDirectoryAlias(LoginInfoItem loginInfoItem)
        {
            if (loginInfoItem?.Info == null)
                return false;

            try
            {
                // The input dialog opens pre-filled with the current alias. A
                // TaskCanceledException from it returns false without tracing, while any other
                // exception is traced and also returns false.
                var result = await _pageDialogService.ShowInputDialog(LABEL_SET_ALIAS, loginInfoItem.Info.Alias, LABEL_APPLY, LABEL_CANCEL);
                _loginHistory.SetAlias(loginInfoItem.Info, result);
            }
            catch (TaskCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace(ex.Message, ex, null);
                return false;
            }

            return true;
        }
    }
}
