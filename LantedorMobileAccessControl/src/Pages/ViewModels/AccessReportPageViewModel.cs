/*
 * Loads up to 100 recent cardholder access events when the page is navigated to and exposes them
 * newest first through Results. OnNavigatedTo runs RefreshCommand, which calls the async Refresh.
 * Refresh clears the list, queries the Security Center client, keeps only events with a
 * cardholder, names each one from the report's entity lookup and sorts them. IsRefreshing is set
 * for the length of a query and blocks the command through its can-execute check.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Workspace.Attributes;
using Xamarin.Forms;

namespace Lantedor.Mobile.AccessControl.Pages.ViewModels
{
    [PrivilegeUsage("ca874005-80bd-431d-a876-6ecc1347787c")]
    public sealed class AccessReportPageViewModel : PageViewModelBase
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ObservableCollection<AccessItem> _results = new ObservableCollection<AccessItem>();
        private bool _isRefreshing;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public ActionCommand RefreshCommand { get; }
        public ActionCommand FilterCommand { get; }

        public IList Results => _results;

        public AccessReportPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;

            // OnRefreshCommandCanExecute returns false while IsRefreshing is true, so a second
            // refresh cannot be started from the command until the current query finishes.
            RefreshCommand = new ActionCommand(OnRefreshCommandExecute, OnRefreshCommandCanExecute).ObservesCanExecute(() => IsRefreshing);
            FilterCommand = new ActionCommand(OnFilterCommandExecute);
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and any exception is caught here and
        /// traced rather than reaching the command. The finally block always clears IsRefreshing,
        /// even after a failed query.
        /// </summary>
        private async void Refresh()
        {
            try
            {
                IsRefreshing = true;

                // The list is cleared before the query, so a failed or null result leaves the page
                // empty rather than showing stale rows.
                _results.Clear();

                // EntityLookup asks the server to return the names used below.
                var report = new CardholderActivitiesReport
                {
                    EntityLookup = true,
                    MaxResultsCount = 100,
                };

                var result = await _workspaceSecurityCenterClient.QueryAsync<AccessControlReportResult>(report);
                if (result != null)
                {
                    var results = new List<AccessItem>();
                    foreach (var evt in result.Events)
                    {
                        // Events with an empty cardholder Guid are dropped, so door-only events
                        // never appear in this report.
                        if (evt.CardholderGuid != Guid.Empty)
                        {
                            // If the cardholder is missing from the lookup, sourceName stays null
                            // and the row has no name.
                            result.EntityLookup.TryGetValue(evt.CardholderGuid, out string sourceName);

                            var item = new AccessItem(evt) { SourceName = sourceName };
                            results.Add(item);
                        }

                    }

                    // Items are sorted in a local list first and only then added to the bound
                    // collection.
                    results.Sort(SortByTimestamp);

                    foreach (var item in results)
                    {
                        _results.Add(item);
                    }

                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error occured while refreshing", e, this);
            }
            finally
            {
                IsRefreshing = false;
            }


        }

        /// <summary>
        /// Sorts newest first by comparing y to x. For example, 10:05 is placed before 10:00. A
        /// null item sorts ahead of any non-null one.
        /// </summary>
        private int SortByTimestamp(AccessItem x, AccessItem y)
        {
            if (x == null && y == null) return 0;
            else if (x == null) return -1;
            else if (y == null) return 1;
            else
                return y.Timestamp.CompareTo(x.Timestamp);
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            RefreshCommand.Execute();
        }

        private bool OnRefreshCommandCanExecute()
        {
            return !IsRefreshing;
        }

        private void OnRefreshCommandExecute()
        {
            Refresh();
        }

        private void OnFilterCommandExecute()
        {
        }
    }

    /// <summary>
    /// One row of the report, holding the event's timestamp and type, plus a display name set after
    /// construction. DoorActivitiesPageViewModel uses it as well.
    /// </summary>
    internal sealed class AccessItem
    {
        public string SourceName { get; set; }

        public DateTime Timestamp { get; }

        public string Message { get; }

        public AccessItem(IAccessControlEvent evt)
        {
            Timestamp = evt.EventTimestamp;
            Message = evt.EventType;
        }
    }
}
