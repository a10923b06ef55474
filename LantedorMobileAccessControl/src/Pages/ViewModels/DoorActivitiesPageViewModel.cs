/*
 * Shows up to 100 recent events for one door, newest first. OnNavigatedTo takes the door from
 * DoorActivitiesPage.Parameters and then runs RefreshCommand. Refresh queries a door activities
 * report filtered to that door and names each event from the entity lookup, using the door's name
 * when no cardholder name is found. IsRefreshing is set for the length of the query and gates the
 * command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Xamarin.Forms;

namespace Lantedor.Mobile.AccessControl.Pages.ViewModels
{
    public class DoorActivitiesPageViewModel : PageViewModelBase
    {
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private readonly ObservableCollection<AccessItem> _results = new ObservableCollection<AccessItem>();
        private bool _isRefreshing;
        /// <summary>
        /// Set only in OnNavigatedTo; Refresh reads its Id and Name, so navigation must supply it
        /// first.
        /// </summary>
        private DoorEntity _door;


        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ActionCommand RefreshCommand { get; }
        public ActionCommand FilterCommand { get; }

        public IList Results => _results;

        public DoorActivitiesPageViewModel(INavigationService navigationService, IWorkspaceSecurityCenterClient scClient)
            : base(navigationService)
        {
            _workspaceSecurityCenterClient = scClient;

            // The can-execute check returns false while IsRefreshing is true, so the command
            // cannot start overlapping queries.
            RefreshCommand = new ActionCommand(OnRefreshCommandExecute, OnRefreshCommandCanExecute).ObservesCanExecute(() => IsRefreshing);
            FilterCommand = new ActionCommand(OnFilterCommandExecute);
        }

        private async void Refresh()
        {
            try
            {
                IsRefreshing = true;
                // The list is cleared first, so an error leaves the page empty instead of showing
                // the previous door's rows.
                _results.Clear();

                var report = new DoorActivitiesReport
                {
                    EntityLookup = true,
                    MaxResultsCount = 100,
                };

                // Restricts the report to the single door received through navigation.
                report.Doors.Add(_door.Id);

                var result = await _workspaceSecurityCenterClient.QueryAsync<AccessControlReportResult>(report);

                if (result != null)
                {
                    var results = new List<AccessItem>();
                    foreach (var evt in result.Events)
                    {
                        // Unlike the access report, every event is kept here. When the cardholder
                        // is unknown or the Guid is empty, the row shows the door name instead.
                        result.EntityLookup.TryGetValue(evt.CardholderGuid, out string sourceName);
                        if (string.IsNullOrEmpty(sourceName))
                        {
                            sourceName = _door.Name;
                        }
                        var item = new AccessItem(evt) { SourceName = sourceName };
                        results.Add(item);
                    }

                    // Newest first, with the same comparer as the access report; items are sorted
                    // before being added to the bound collection.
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
        /// Reverse comparison of timestamps: 10:05 sorts before 10:00, and null items sort first.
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

            // The door is replaced only when the parameters are this page's type; otherwise the
            // previously stored door is queried again.
            if (parameters is Pages.DoorActivitiesPage.Parameters pageParameters)
            {
                _door = pageParameters.Door;
            }


            // Runs after _door is assigned so that Refresh filters on the new door.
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
}
