/*
 * Loads an incident's activity feed in pages of 25 events, turns the events into activity items
 * and groups them by calendar day in ActivityGroups, newest first. OnNavigatedTo stores the
 * incident id and loads the first page. Paging and refresh reuse that id, and _nbEventsLoaded
 * holds the offset of the next page. Events from the receiver are also pushed live onto the top of
 * the feed, through a subscription made in the constructor and disposed in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.DataTemplates;
using Lantedor.Mobile.MissionControl.Models;
using Lantedor.Mobile.MissionControl.Pages;
using Lantedor.Mobile.MissionControl.Services;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Mobile.Windows.Controls.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public sealed class LatestActivityPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Page size passed as the count to GetEvents on every load.
        /// </summary>
        private const int _nbActivitiesToGet = 25;

        /// <summary>
        /// An initial count of 1 makes this a mutex for LoadNextActivities.
        /// </summary>
        private readonly SemaphoreSlim _activitiesSemaphoreSlim = new SemaphoreSlim(1);
        private readonly IIncidentEventsService _incidentEventsService;
        private readonly IActivitiesBuilderService _activitiesBuilderService;
        private readonly IIncidentEventsReceiver _incidentEventsReceiver;

        private ObservableRangeCollection<ActivityItemGroup> _activityGroups = new ObservableRangeCollection<ActivityItemGroup>();
        private DataTemplateSelector _activitiesTemplateSelector = new ActivitiesTemplateSelector();

        private int _remainingItemsThreshold = 1;
        private Guid _incidentId;
        /// <summary>
        /// Offset of the next page: the offset of the last load plus the number of events it
        /// returned.
        /// </summary>
        private int _nbEventsLoaded;

        /// <summary>
        /// Disposing this subscription removes the handler from IncidentEventReceived.
        /// </summary>
        private IDisposable _incidentEventObserver;

        public ObservableRangeCollection<ActivityItemGroup> ActivityGroups
        {
            get => _activityGroups;
            set => SetProperty(ref _activityGroups, value);
        }

        public DataTemplateSelector ActivitiesTemplateSelector => _activitiesTemplateSelector;

        public int RemainingItemsThreshold
        {
            get => _remainingItemsThreshold;
            private set => SetProperty(ref _remainingItemsThreshold, value);
        }

        public ActionCommand NavigateBackCommand { get; }
        public ActionCommand RefreshCommand { get; }
        public ActionCommand GetNextActivitiesCommand { get; private set; }

        public event EventHandler<ActivitiesUpdateEventArgs> NextActivitiesLoaded;

        public LatestActivityPageViewModel(INavigationService navigationService,
                                           IIncidentEventsService incidentEventsService,
                                           IActivitiesBuilderService activitiesBuilderService,
                                           IIncidentEventsReceiver incidentEventsReceiver) : base(navigationService)
        {
            _incidentEventsService = incidentEventsService;
            _activitiesBuilderService = activitiesBuilderService;
            _incidentEventsReceiver = incidentEventsReceiver;

            NavigateBackCommand = new ActionCommand(async () => await NavigateBack(),
                                                    () => !IsBusy);

            // No can-execute check here; overlapping page loads are handled inside
            // LoadNextActivities instead.
            GetNextActivitiesCommand = new ActionCommand(LoadNextActivities);

            // ObservesProperty ties the can-execute check to IsBusy, so refresh is unavailable
            // while a load is running.
            RefreshCommand = new ActionCommand(OnRefreshExecute,
                                               OnRefreshCanExecute).ObservesProperty(() => IsBusy);

            // Each received IncidentEvent is unwrapped from the event args and passed to
            // PushActivity, which inserts it at the top of the feed.
            _incidentEventObserver = Observable.FromEventPattern<EventHandler<IncidentEvent>, IncidentEvent>(incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived += incidentEventHandler,
                                                                                                               incidentEventHandler => _incidentEventsReceiver.IncidentEventReceived -= incidentEventHandler)
                                               .Select(args => args.EventArgs)
                                               .Subscribe(async incidentEvent => await PushActivity(incidentEvent));
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Unexpected parameters return early, keeping the previous incident id and feed.
            if (parameters is Pages.LatestActivity.Parameters param == false)
            {
                return;
            }

            _incidentId = param.IncidentId;

            // If a load is already running, the new id is stored but no fetch starts here.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                await GetActivities(_incidentId, 0);
            }
            finally
            {
                IsBusy = false;
            }
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);
            _incidentEventObserver?.Dispose();
        }

        private async Task NavigateBack()
        {
            IsBusy = true;

            try
            {
                await NavigationService.GoBackAsync();
            }
            catch (Exception exc)
            {
                Application.Current.Trace("Exception caught while trying to navigate back from incident latest activity page", exc);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The offset is the number of events already loaded, so a page of 25 after 50 loaded events
        /// asks for events 50 to 74.
        /// </summary>
        private async Task GetActivities(Guid incidentId, int offset = 0)
        {
            try
            {
                (bool isSucccessful, IList<IncidentEvent> events) = await _incidentEventsService.GetEvents(incidentId, offset, _nbActivitiesToGet);
                // For example, offset 25 with 25 events returned gives 50. A null or empty result
                // keeps the offset, so a page of 50 stays at 50. If GetEvents throws, the counter
                // is left unchanged.
                _nbEventsLoaded = offset + (events?.Count ?? 0);

                // An empty page changes no groups and does not reset IsBusy; callers do that in
                // their finally blocks.
                if (events != null && events.Any())
                {
                    IEnumerable<ActivityItem> activityItems = await _activitiesBuilderService.Build(events);

                    if (activityItems.Count() == 0)
                    {
                        RemainingItemsThreshold = 1;
                    }

                    List<ActivityItemGroup> groups = new List<ActivityItemGroup>();

                    // Items are sorted newest first and keyed by date only. Items at 14:05 and
                    // 09:30 on the same day therefore share one group whose header is that day at
                    // midnight.
                    foreach (var item in activityItems.OrderByDescending(i => i.ActivityTime).GroupBy(i => new DateTime(i.ActivityTime.Year, i.ActivityTime.Month, i.ActivityTime.Day)))
                    {
                        // A day already in the feed gets the new items appended at its end, since
                        // later pages hold older events.
                        ActivityItemGroup group = ActivityGroups.FirstOrDefault(m => m.Header == item.Key);
                        if (group == null)
                        {
                            group = new ActivityItemGroup(item.Key, item);
                            groups.Add(group);
                        }
                        else
                        {
                            group.AddRange(item, NotifyCollectionChangedAction.Add);
                        }
                    }

                    // New day groups are collected first and added with a single AddRange rather
                    // than one by one.
                    if (groups.Any())
                    {
                        ActivityGroups.AddRange(groups);
                    }

                    IsBusy = false;
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and swallowed, so callers always complete normally.
                Application.Current.Trace("Exception caught while trying to get incident activities", exc);
            }
        }

        private async void LoadNextActivities()
        {
            // Snapshot of the count taken before waiting, used to detect a page that another call
            // loaded meanwhile.
            int nbActivities = _nbEventsLoaded;

            // Only one paging load runs at a time, since the offset comes from the current event
            // count and overlapping loads would read the same offset.
            await _activitiesSemaphoreSlim.WaitAsync();

            try
            {
                int newNbActivities = _nbEventsLoaded;
                // Two triggers at count 25 both wait. The first loads up to 50, and the second
                // then sees 25 ≠ 50 and skips instead of fetching the same page again.
                if (nbActivities == newNbActivities)
                {
                    await GetActivities(_incidentId, nbActivities);
                }
            }
            finally
            {
                _activitiesSemaphoreSlim.Release();
            }
        }

        private async void OnRefreshExecute()
        {
            // The feed is cleared before reloading from offset 0, which also resets
            // _nbEventsLoaded through GetActivities.
            ActivityGroups.Clear();

            try
            {
                await GetActivities(_incidentId, 0);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private bool OnRefreshCanExecute()
        {
            return IsBusy == false;
        }

        /// <summary>
        /// Builds a single event into one activity item and puts it at the very top of its day,
        /// treating a live event as the newest one.
        /// </summary>
        private async Task PushActivity(IncidentEvent incidentEvent)
        {
            IEnumerable<ActivityItem> builtActivityItems = await _activitiesBuilderService.Build(incidentEvent.ObjectToList());

            ActivityItem activityItem = builtActivityItems?.FirstOrDefault();

            // If the builder returns null or no items, nothing is shown.
            if (activityItem is null)
            {
                return;
            }

            System.DateTime activityItemTime = new DateTime(activityItem.ActivityTime.Year,
                                                            activityItem.ActivityTime.Month,
                                                            activityItem.ActivityTime.Day);

            ActivityItemGroup sameDateGroup = ActivityGroups.FirstOrDefault(e => e.Header == activityItemTime);

            if (sameDateGroup != null)
            {
                // Index 0 keeps the newest-first order within an existing day group.
                sameDateGroup.Insert(0, activityItem);
                return;
            }

            var newGroup = new ActivityItemGroup(activityItemTime);
            newGroup.Add(activityItem);

            // A day not yet shown gets a new group inserted above all others.
            ActivityGroups.Insert(0, newGroup);
        }
    }
}
