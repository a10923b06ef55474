/*
 * Presents the mailbox's envelopes and turns the page's commands into mailbox operations: showing
 * one envelope, deleting one or all, and refreshing. The mailbox service is the only state the
 * page holds. After any deletion, and on arrival without parameters, GoBackIfEmpty leaves the page
 * once the mailbox has no envelopes. Arriving with inbox parameters instead opens the given
 * envelope after a one-second delay. Failures in the async command handlers are traced and shown
 * as a toast rather than rethrown.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Components.Envelopes;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
  public sealed class InboxPageViewModel : PageViewModelBase
  {
    #region Fields

    private readonly IPageDialogService _pageDialogService;
    private readonly IToastMessageService _toastService;
    private IMailboxService _mailBoxService;
    /// <summary>
    /// Bound to the list's refresh indicator. OnRefreshCommandExecute sets it for the length of one
    /// mailbox refresh.
    /// </summary>
    private bool _isRefreshing;
    #endregion

    #region Models

    public IMailboxService MailBox
    {
      get => _mailBoxService;
      set => SetProperty(ref _mailBoxService, value);
    }

    public bool IsRefreshing
    {
      get => _isRefreshing;
      set => SetProperty(ref _isRefreshing, value);
    }

    public ActionCommand DoneCommand { get; }
    public ActionCommand<NotificationEnvelopeBase> ShowEnvelopeCommand { get; }
    public ActionCommand<NotificationEnvelopeBase> ClearEnvelopeCommand { get; }
    public ActionCommand ClearAllEnvelopesCommand { get; }

    public ActionCommand RefreshCommand { get; }
    #endregion

    #region Constructors

    public InboxPageViewModel(INavigationService navigationService, IMailboxService mailboxService, IPageDialogService pageDialogService, IToastMessageService toastService) : base(navigationService)
    {
      MailBox = mailboxService;
      _pageDialogService = pageDialogService;
      _toastService = toastService;
      Title = ResourcesProvider.GetString("Str_Inbox");
      DoneCommand = new ActionCommand(OnDoneCommandExecute);
      ShowEnvelopeCommand = new ActionCommand<NotificationEnvelopeBase>(OnShowEnvelopeCommandsExecute);
      ClearEnvelopeCommand = new ActionCommand<NotificationEnvelopeBase>(OnClearEnvelopeExecute);
      ClearAllEnvelopesCommand = new ActionCommand(OnClearAllEnvelopesExecute);
      RefreshCommand = new ActionCommand(OnRefreshCommandExecute);
    }

    #endregion

    #region Overrides

    public override async Task OnNavigatedTo(NavigationParameters parameters)
    {
      await base.OnNavigatedTo(parameters);

      // With inbox parameters the page opens one envelope and stays even if the mailbox is empty.
      // Any other parameters, including null, only run the empty check.
      if (parameters is Pages.Inbox.Parameters pageParameters)
      {
        // The delay runs in a main-thread callback, so OnNavigatedTo returns without waiting for
        // it. The envelope is shown a second after arrival.
        Device.BeginInvokeOnMainThread(async () =>
        {
          await Task.Delay(1000);
          ShowEnvelopeCommand.Execute(pageParameters.Envelope);
        });
      }
      else
      {
        GoBackIfEmpty();
      }

    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Reads the backing field, the same object the MailBox property returns. The back navigation
    /// is started but not awaited, so callers continue right away.
    /// </summary>
    private void GoBackIfEmpty()
    {
      if (_mailBoxService.Envelopes.Count <= 0)
      {
        NavigationService.GoBackAsync(null, true, true);
      }
    }

    private void OnDoneCommandExecute()
    {
      NavigationService.GoBackAsync(null, true, true);
    }

    /// <summary>
    /// Being async void, this handler must catch its own exceptions: anything thrown by the mailbox
    /// calls ends up in the trace and a long toast. An envelope not in the mailbox, or null, is
    /// ignored silently.
    /// </summary>
    private async void OnClearEnvelopeExecute(NotificationEnvelopeBase envelope)
    {
      try
      {
        if (MailBox.Envelopes.Contains(envelope))
        {
          // Deleting the last envelope empties the whole mailbox instead of destroying that one
          // envelope. Either way GoBackIfEmpty then finds a count of zero and leaves the page.
          if (MailBox.Envelopes.Count == 1)
          {
            await MailBox.EmptyAsync();
          }
          else
          {
            await MailBox.DestroyAsync(envelope);
          }
          GoBackIfEmpty();
          Xamarin.Forms.Application.Current.Trace("Information", "Message deleted");
        }
      }
      catch (Exception ex)
      {
        var error = "Unable to delete message";
        Xamarin.Forms.Application.Current.Trace(error, ex);
        _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
      }
    }
    
    private async void OnClearAllEnvelopesExecute()
    {
      try
      {
        var deleteString = ResourcesProvider.GetString("STR_DELETE");
        var cancelString = ResourcesProvider.GetString("STR_CANCEL");
        var result = await _pageDialogService.DisplayAlertAsync(null, ResourcesProvider.GetString("STE_ACTION_DELETE_ALL_NOTIFICATIONS"), deleteString, cancelString);
        // The mailbox is emptied only when the user picks the delete button. Cancel leaves it
        // untouched and the page stays open.
        if (result)
        {
          await MailBox.EmptyAsync();
          GoBackIfEmpty();
        }
        
        Xamarin.Forms.Application.Current.Trace("Information", "Deleted all messages");
      }
      catch (Exception ex)
      {
        var error = "Unable to delete messages";
        Xamarin.Forms.Application.Current.Trace(error, ex);
        _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
      }
    }

    /// <summary>
    /// Runs the mailbox refresh with the indicator raised. Errors produce a short toast, unlike the
    /// long one used for deletions.
    /// </summary>
    private async void OnRefreshCommandExecute()
    {
      try
      {
        IsRefreshing = true;
        await MailBox.RefreshMailboxAsync();
      }
      catch (Exception ex)
      {
        var error = "Unable to refresh Inbox";
        Xamarin.Forms.Application.Current.Trace(error, ex);
        _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_REFRESH_PAGE"));
      }
      finally
      {
        // In finally, so the indicator is lowered whether the refresh succeeds or throws.
        IsRefreshing = false;
      }
    }

    /// <summary>
    /// A null envelope does nothing. Otherwise the envelope performs its own action.
    /// </summary>
    private void OnShowEnvelopeCommandsExecute(NotificationEnvelopeBase envelope)
    {
      envelope?.ExecuteMailboxAction();
    }
    #endregion
  }
}
