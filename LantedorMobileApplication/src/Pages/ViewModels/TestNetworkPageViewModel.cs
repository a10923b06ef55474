/*
 * Runs a repeated server round-trip test and reports the results as text lines that can be shared.
 * Starting the test loops on calls to the server load endpoint until IsBusy is cleared. It records
 * each success time in _timeSpans and writes one line per attempt. Stopping clears IsBusy, cancels
 * the in-flight call and appends an average plus the slowest durations. When opened with result
 * parameters the page is modal: the test stops on its own after about five seconds and the
 * TaskCompletionSource receives the directory, logs and delay. Cancelling completes it with null
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Connection;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace;
using Lantedor.Workspace.SecurityCenterClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Lantedor.Mobile.Core.Extensions;

using ForwardResults = Lantedor.Mobile.Application.Pages.Pages.TestNetwork.Result;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
  internal class TestNetworkPageViewModel : PageViewModelBase
  {
    #region Fields

    /// <summary>
    /// Lower bound on the pause between calls, used by OnStartTestCommandCanExecute. The upper
    /// bound is one minute, 60000 ms.
    /// </summary>
    public static int MinimumDelayBetweenTestsInMs = 50;
    public static int MaximumDelayBetweenTestsInMs = (int) TimeSpan.FromMinutes(1).TotalMilliseconds;

    /// <summary>
    /// Matches any character outside code points 0x21 to 0xFF, such as a space or a control
    /// character, so a directory containing one fails validation.
    /// </summary>
    private readonly Regex _invalidCharRegex = new Regex("[^\x21-\xff]");

    private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
    
    private readonly ILoginHistory _loginHistory;
    private readonly IPageDialogService _pageDialogService;

    /// <summary>
    /// Cancels the whole run. It is replaced at every start and linked with a per-request timeout
    /// on each call.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Set only when the page is opened for a result. Its presence switches on the automatic stop
    /// in StopTestAndCollectResultsTask.
    /// </summary>
    private TaskCompletionSource<ForwardResults> _taskCompletion;

    /// <summary>
    /// Duration of each successful call in the current run. It feeds the average and slowest-call
    /// lines, and is cleared at each start.
    /// </summary>
    public List<TimeSpan> _timeSpans = new List<TimeSpan>();

    private bool _isModalPage;
    private string _directory;
    private int _timeBetweenTests = 100;
    private bool _isDirectoryEntryValid = true;
    private bool _isTimeBetweenTestsValid = true;
    private bool _hasNetworkTestLogs;
    #endregion

    #region Models

    public ActionCommand StartTestCommand { get; }
    public ActionCommand StopTestCommand { get; }
    public ActionCommand ShareCommand { get; }
    public ActionCommand OnCancelCommand { get; }

    public bool IsModalPage
    {
      get => _isModalPage;
      set => SetProperty(ref _isModalPage, value);
    }
    public string Directory
    {
      get => _directory;
      set => SetProperty(ref _directory, value);
    }
    public int TimeBetweenTests
    {
      get => _timeBetweenTests;
      set => SetProperty(ref _timeBetweenTests, value);
    }
    public ObservableCollection<string> NetworkTestLogs { get; } = new ObservableCollection<string>();

    public bool IsDirectoryEntryValid
    {
      get => _isDirectoryEntryValid;
      set => SetProperty(ref _isDirectoryEntryValid, value);
    }
    public bool IsTimeBetweenTestsValid
    {
      get => _isTimeBetweenTestsValid;
      set => SetProperty(ref _isTimeBetweenTestsValid, value);
    }

    public bool HasNetworkTestLogs
    {
      get => _hasNetworkTestLogs;
      set => SetProperty(ref _hasNetworkTestLogs, value);
    }

    #endregion

    #region Constructors

    public TestNetworkPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient,
       ILoginHistory loginHistory, IPageDialogService pageDialogService)
      : base(navigationService)
    {
      _loginHistory = loginHistory;
      _workspaceSecurityCenterClient = scClient;
      _pageDialogService = pageDialogService;

      Title = ResourcesProvider.GetString("STE_MENU_ITEM_TEST_NETWORK");
      NetworkTestLogs.CollectionChanged += OnNetworkTestLogsCollectionChanged;

      // Start re-evaluates its can-execute when IsBusy, Directory or TimeBetweenTests change. Stop
      // is enabled only while busy, and Share only once there is at least one log line.
      StartTestCommand = new ActionCommand(OnStartTestCommandExecute, OnStartTestCommandCanExecute)
        .ObservesProperty(() => IsBusy)
        .ObservesProperty(() => Directory)
        .ObservesProperty(() => TimeBetweenTests);
      StopTestCommand = new ActionCommand(OnStopTestCommandExecute)
        .ObservesCanExecute(() => IsBusy);
      ShareCommand = new ActionCommand(OnShareCommandExecute)
        .ObservesCanExecute(() => HasNetworkTestLogs);
      OnCancelCommand = new ActionCommand(OnCancelCommandExecute);

    }

    #endregion

    #region Private Methods

    private async Task ExecuteShareCommandAsync()
    {
      // A running test is stopped first, so the summary lines are appended before the text is
      // collected.
      if (IsBusy)
        OnStopTestCommandExecute();
      try
      {
        var networkTestLogs = string.Empty;
        foreach (var log in NetworkTestLogs)
        {
          networkTestLogs += log + Environment.NewLine;
        }

        // With no log lines the text stays empty and no share sheet is opened.
        if (!string.IsNullOrEmpty(networkTestLogs))
        {
          var subject = ResourcesProvider.GetString("STR_TEST_NETWORK_SUBJECT");
          await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
          {
            Text = networkTestLogs,
            Title = subject,
            Subject = subject
          });
        }

      }
      catch (Exception exception)
      {
        Xamarin.Forms.Application.Current.Trace("An error has occurred while sharing Network test results", exception, this);
        await _pageDialogService.DisplayAlertAsync(ResourcesProvider.GetString("STR_ERROR"),
           ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"), ResourcesProvider.GetString("STR_OK"));
      }
    }

    /// <summary>
    /// IsBusy is both the loop condition and the stop signal: it must be set before the loop, and
    /// OnStopTestCommandExecute clears it to end the run.
    /// </summary>
    private async Task StartTestCommandAsync()
    {
      IsBusy = true;
      NetworkTestLogs.Clear();
      _timeSpans.Clear();
      // Started before the new token source exists, but it reaches its first 500 ms delay and
      // returns before the next line runs. Its stop can therefore only fire after the source is
      // replaced. Without a result completion it finishes at once.
      var stopTestAndCollectResultsTask = StopTestAndCollectResultsTask();
      _cancellationTokenSource?.Dispose();
      _cancellationTokenSource = new CancellationTokenSource();
      if (_workspaceSecurityCenterClient is WorkspaceSecurityCenterClient scClient)
      {
        while (IsBusy)
        {
          var startTime = DateTime.Now;
          // Each call gets at most five seconds. Linking with the run token lets either a timeout
          // or a stop cancel it.
          var maxWaitPerRequestCancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(5));
          var cancellation =
             CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, maxWaitPerRequestCancellationToken.Token);

          string display;
          try
          {
            await scClient.GetServerLoadAsync(cancellation.Token);

            var timeSpan = DateTime.Now - startTime;
            _timeSpans.Add(timeSpan);
            display = string.Format(ResourcesProvider.GetString("STE_MESSAGE_INFO_REACHED_SERVER_IN"), timeSpan.TotalMilliseconds);
          }
          catch (TaskCanceledException)
          {
            // Reached on both a five-second timeout and a user stop. After a stop, the check below
            // keeps the line out of the log.
            display = ResourcesProvider.GetString("STE_MESSAGE_ERROR_UNABLE_TO_REACH_SERVER") + ": " + ResourcesProvider.GetString("STR_REQUEST_TIMED_OUT");
          }
          catch (Exception exception)
          {
            display = exception.Message;
            // The REST error may arrive directly or wrapped one level deep. Only when a response
            // is attached is the raw message replaced with the server's extracted error text.
            if (exception is RestResponseException restResponseEx ||
                (restResponseEx = exception.InnerException as RestResponseException) != null)
            {
              var restResponse = restResponseEx.Response;
              if (restResponse != null)
              {
                display = ResourcesProvider.GetString("STE_MESSAGE_ERROR_UNABLE_TO_REACH_SERVER") + ": " + restResponse.ExtractErrorMessage();
              }
            }
          }

          maxWaitPerRequestCancellationToken.Dispose();
          cancellation.Dispose();
          // Once stopped, the result of the last call is dropped and no delay is taken, so the
          // loop exits on its next check.
          if (IsBusy)
          {
            NetworkTestLogs.Add(display);
            await Task.Delay(TimeSpan.FromMilliseconds(TimeBetweenTests));
          }

        }
      }
      await stopTestAndCollectResultsTask;
    }

    /// <summary>
    /// Writes HasNetworkTestLogs only when its value actually changes, so the Share command is
    /// re-evaluated only on empty/non-empty transitions.
    /// </summary>
    private void OnNetworkTestLogsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      var value = NetworkTestLogs.Any();
      if (value != HasNetworkTestLogs)
        HasNetworkTestLogs = value;
    }

    private void OnShareCommandExecute()
    {
      ExecuteShareCommandAsync()
        .OnException(exception => Xamarin.Forms.Application.Current.Trace("Error when ExecuteShareCommandAsync", exception))
        .FireAndForget();
    }

    private void OnStartTestCommandExecute()
    {
      StartTestCommandAsync()
        .OnException(exception => Xamarin.Forms.Application.Current.Trace("Error when StartTestCommandAsync", exception))
        .FireAndForget();
    }

    /// <summary>
    /// Returns after five seconds, or within about 500 ms of IsBusy being cleared, whichever comes
    /// first.
    /// </summary>
    private async Task CollectNetworkResultsCondition()
    {
      var stopTime = DateTime.Now.AddSeconds(5);
      while (DateTime.Now <= stopTime && IsBusy) await Task.Delay(500);
    }

    /// <summary>
    /// Sets IsBusy itself and clears it in finally. On the automatic path it therefore runs after
    /// the stop and leaves the page idle.
    /// </summary>
    private async Task StopTestAndCollectResultsTask()
    {
      if (_taskCompletion == null)
      {
        return;
      }
	      try
      {
	      IsBusy = true;
	      await CollectNetworkResultsCondition();
        // Runs the normal stop so the summary lines exist before the logs collection is handed
        // over in the result.
        StopTestCommand.Execute();
        _taskCompletion?.TrySetResult(new ForwardResults
        {
          Directory = Directory,
          NetworkTestLogs = NetworkTestLogs,
          TimeBetweenTests = TimeBetweenTests
        });
      }
      catch (Exception e)
      {
        Xamarin.Forms.Application.Current.TraceLocal("An error occurred while collecting network test results", e, this);
      }
      finally
      {
        IsBusy = false;
      }
    }

    /// <summary>
    /// Also produces the summary. Example: times of 120, 80 and 100 ms give an average of 100 and a
    /// peak line of "120 - 100 - 80 ms".
    /// </summary>
    private void OnStopTestCommandExecute()
    {
      IsBusy = false;
      _cancellationTokenSource?.Cancel(false);
      if (_timeSpans.Count > 0)
      {
        var sortedTimeSpanList = _timeSpans.OrderByDescending(item => item.TotalMilliseconds);
        // Keeps at most ten of the slowest calls. Fewer are shown when fewer succeeded.
        var peekTopSortedTimeSpanList = sortedTimeSpanList.Take(10);
        var averageCallDelays = _timeSpans.Average(item => item.TotalMilliseconds);

        NetworkTestLogs.Add("-------------------------------------------------------");
        NetworkTestLogs.Add(string.Format(
           ResourcesProvider.GetString("STE_MESSAGE_INFO_AVERAGE_CALL_DELAY"), averageCallDelays));
        NetworkTestLogs.Add(string.Empty);
        NetworkTestLogs.Add(string.Format(
           ResourcesProvider.GetString("STE_MESSAGE_INFO_PEEK_CALL_DELAYS"), peekTopSortedTimeSpanList.Count()));
        var stringBuilder = new StringBuilder();
        peekTopSortedTimeSpanList.ForEach(item => stringBuilder.Append($"{item.TotalMilliseconds} - "));
        // Removes the trailing " - " after the last entry. This is safe because this branch has at
        // least one entry.
        stringBuilder.Remove(stringBuilder.Length - 3, 3);
        NetworkTestLogs.Add($"{stringBuilder} ms");
      }
      else
      {
        NetworkTestLogs.Add(string.Format(ResourcesProvider.GetString("STE_MESSAGE_ERROR_NO_CALL_SENT_TO_SERVER")));
      }
    }

    /// <summary>
    /// Also updates the validity flags the page binds to. A blank directory leaves
    /// IsDirectoryEntryValid at its previous value but still disables the command. Example: 30 ms
    /// fails the 50 to 60000 ms range.
    /// </summary>
    private bool OnStartTestCommandCanExecute()
    {
      if (!string.IsNullOrWhiteSpace(Directory))
      {
        IsDirectoryEntryValid = !_invalidCharRegex.IsMatch(Directory);
      }
      IsTimeBetweenTestsValid = TimeBetweenTests >= MinimumDelayBetweenTestsInMs && TimeBetweenTests <= MaximumDelayBetweenTestsInMs;

      return !IsBusy && !string.IsNullOrEmpty(Directory) && IsDirectoryEntryValid && IsTimeBetweenTestsValid;
    }

    private void OnCancelCommandExecute()
    {
      try
      {
	      IsBusy = true;
	      // A null result tells the waiting caller the test was cancelled. The back navigation is
	      // started but not awaited.
	      _taskCompletion?.TrySetResult(null);
	      NavigationService.GoBackAsync();
      }
      catch (Exception e)
      {
        Xamarin.Forms.Application.Current.TraceLocal("An error occurred while canceling the network test", e, this);
      }
      finally
      {
        IsBusy = false;
      }
    }
    #endregion

    #region Overrides
    public override async Task OnNavigatedTo(NavigationParameters parameters)
    {
      await base.OnNavigatedTo(parameters);

      Directory = _loginHistory?.Latest?.Directory;

      // Only result parameters make the page modal and attach the completion source. In every case
      // the directory is prefilled from the latest login.
      if (parameters is Pages.TestNetwork.ParametersForResult pageParameters)
      {
        _taskCompletion = pageParameters.TaskCompletion;
        IsModalPage = true;
      }
    }

    /// <summary>
    /// Detaches the log handler and disposes the current token source when the page is torn down.
    /// </summary>
    protected override void Destroy(bool destroying)
    {
      base.Destroy(destroying);
      NetworkTestLogs.CollectionChanged -= OnNetworkTestLogsCollectionChanged;
      _cancellationTokenSource?.Dispose();
    }
    #endregion
  }
}
