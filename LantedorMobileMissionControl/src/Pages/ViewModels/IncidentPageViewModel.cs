/*
 * Backs a page that lists incidents from an incident provider, loads them in batches of 25, tracks
 * one selected incident and starts incident triggering from the device position. The list is the
 * provider's own Incidents collection, so fetches on connect, on navigation, on refresh and on
 * scrolling change it in place, and the collection-changed handler keeps IncidentsCount in step.
 * Selection always goes through SelectIncident, which clears the previous item's IsSelected flag.
 * Opening an incident also hands it to the drawer, and hiding the drawer clears the selection. A
 * license-exceeded exception from a fetch sets IsLicenseExceeded, and the next successful fetch
 * resets it.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.MissionControl.Exceptions;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Workspace.Attributes;
using Prism.Ioc;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.MissionControl.Enums;
using Lantedor.Mobile.Windows.Controls.Data;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    /// <summary>
    /// IncidentPageViewModel
    /// </summary>
    [PrivilegeUsage("{5bd2cd08-6084-4aa2-8fb0-ca0a8f6d1030}")]
    public class IncidentPageViewModel : PageViewModelBase
    {
        private readonly IIncidentProvider _incidentProvider;
        private readonly IIncidentTriggerService _incidentTriggerService;
        private readonly IGeolocationService _geolocationService;
        /// <summary>
        /// Starts as an empty collection so the constructor's CollectionChanged subscription has a
        /// target when no provider is supplied; otherwise it is replaced by the provider's
        /// collection.
        /// </summary>
        private ObservableRangeCollection<IncidentItem> _incidents = new ObservableRangeCollection<IncidentItem>();
        /// <summary>
        /// The item whose IsSelected flag this view model last set to true; SelectIncident keeps
        /// this field and that flag in step.
        /// </summary>
        private IIncidentItem _selectedIncident;
        private int _incidentsCount;
        private IDrawerViewModel _drawerViewModel;
        private bool _isLicenseExceeded;

        #region Commands

        /// <summary>
        /// Command called to refresh incidents.
        /// </summary>
        public ActionCommand RefreshCommand { get; }

        /// <summary>
        /// Command called to load the next batch of incidents.
        /// </summary>
        public ActionCommand<ItemVisibilityEventArgs> GetNextIncidentsCommand { get; private set; }

        /// <summary>
        /// Command called to select an incident.
        /// </summary>
        public ActionCommand<IncidentItem> SelectCommand { get; }

        /// <summary>
        /// Command to open the sidemenu.
        /// </summary>
        public ActionCommand OpenSideMenuCommand { get; }


        /// <summary>
        /// Command to trigger an incident.
        /// </summary>
        [SuppressMessage("ReSharper", "HeapView.ObjectAllocation.Evident")]
        public ActionCommand TriggerIncidentCommand { get; }

        #endregion

        #region Properties

        /// <summary>
        /// The incidents.
        /// </summary>
        public ObservableRangeCollection<IncidentItem> Incidents
        {
            get => _incidents;
            // The CollectionChanged handler is attached once in the constructor, to the collection
            // held at that moment, so IncidentsCount follows that instance.
            set => SetProperty(ref _incidents, value);
        }

        /// <summary>
        /// The incidents count.
        /// </summary>
        public int IncidentsCount
        {
            get => _incidentsCount;
            private set => SetProperty(ref _incidentsCount, value);
        }

        /// <summary>
        /// The drawer view model.
        /// </summary>
        public IDrawerViewModel DrawerViewModel 
        { 
            get => _drawerViewModel; 
            // OnDrawerChanged is passed to SetProperty and subscribes to DrawerHidden on the
            // drawer held in the field.
            set => SetProperty(ref _drawerViewModel, value, OnDrawerChanged);
        }

        /// <summary>
        /// Gets if incident triggering is possible.
        /// </summary>
        public bool CanTriggerIncident { get; }

        /// <summary>
        /// Gets if the user's license is exceeded for incidents.
        /// </summary>
        public bool IsLicenseExceeded 
        { 
            get => _isLicenseExceeded;
            set => SetProperty(ref _isLicenseExceeded, value);
        }

        #endregion

        #region Constructor / Destructor

        ///<summary>
        /// Constructor
        ///</summary>
        public IncidentPageViewModel(
            INavigationService navigationService,
            IIncidentProvider incidentProvider,
            IIncidentTriggerService triggerIncidentService,
            IGeolocationService geolocationService) 
            : base(navigationService)
        {
            _incidentProvider = incidentProvider;
            _incidentTriggerService = triggerIncidentService;
            _geolocationService = geolocationService;

            // Without a provider the list stays the empty collection created with the field, and
            // every fetch path below is skipped.
            if (_incidentProvider != null)
                Incidents = incidentProvider.Incidents;

            // Tied to IsBusy through OnRefreshCanExecute, so refresh is reported unavailable while
            // a load is marked busy.
            RefreshCommand = new ActionCommand(OnRefreshExecute, OnRefreshCanExecute)
                .ObservesProperty(() => IsBusy);

            GetNextIncidentsCommand = new ActionCommand<ItemVisibilityEventArgs>(LoadNextIncidents);

            SelectCommand = new ActionCommand<IncidentItem>(OnSelectCommandExecute);

            // Subscribed after Incidents is assigned so the count follows the provider's
            // collection; Destroy detaches it.
            Incidents.CollectionChanged += IncidentsCollectionChanged;

            OpenSideMenuCommand = new ActionCommand(OnCommandOpenSideMenuExecute);

            TriggerIncidentCommand = new ActionCommand(async() => await OnTriggerIncidentCommandExecute());

            // Read once at construction; with no trigger service, triggering is reported as
            // unavailable.
            CanTriggerIncident = _incidentTriggerService?.CanTriggerIncident ?? false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raised when the page is first initialized.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
        }


        /// <summary>
        /// Raised when we're connected to the server.
        /// </summary>
        /// <param name="info"></param>
        public override void OnConnected(ConnectionInfo info)
        {
            base.OnConnected(info);

            // Fire-and-forget: the connect callback does not wait for the first 25 incidents, and
            // a failure is only traced, without touching IsLicenseExceeded or IsBusy.
            _incidentProvider?.FetchFirst(25)
                .OnException(ex =>
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to refresh incidents", ex);
                })
                .FireAndForget();
        }

        /// <summary>
        /// Raised when the user is navigating to this page.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Ignore navigation back from detail pages.
            if (parameters.IsNavigatingBack)
                return;
            
            // Marks the page busy while the provider initializes, which also makes
            // LoadNextIncidents return early; OnRefreshExecute clears the flag when its own fetch
            // ends.
            IsBusy = true;
            if (_incidentProvider != null)
                await _incidentProvider.Initialize(false);
            RefreshCommand.Execute();
        }

        /// <summary>
        /// Raised when the Hardware BackButton is pressed on Android.
        /// </summary>
        /// <returns></returns>
        public override bool OnAndroidBackButtonPressed()
        {
            // Lets the drawer handle the back press first; with no drawer the press is reported as
            // not handled.
            return _drawerViewModel?.OnAndroidBackButtonPressed() ?? false;
        }

        /// <summary>
        /// async void, so no caller sees its errors; every failure is caught here. It refetches the
        /// first 25 incidents and then reapplies the previous selection to the refreshed list.
        /// </summary>
        private async void OnRefreshExecute()
        {
            IsBusy = true;

            try
            {
                if (_incidentProvider != null)
                    await _incidentProvider.FetchFirst(25);
                IsLicenseExceeded = false;
                // Passes the Id of the previously selected item, or Guid.Empty when nothing was
                // selected, so the matching item in the refreshed list is marked.
                SelectIncident(_selectedIncident?.Id ?? Guid.Empty);
            }
            catch (MCLicenseExceededException)
            {
                IsLicenseExceeded = true;
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while querying", ex, this);
            }
            finally
            {
                // Runs on success and on both caught failures, so IsBusy is always cleared and
                // refresh and paging become available again.
                IsBusy = false;
            }
        }
        private void OnDrawerChanged()
        {
            SubscribeDrawer();
        }

        /// <summary>
        /// Runs on every add, remove or reset of the list, so the count matches the collection
        /// after each change.
        /// </summary>
        private void IncidentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IncidentsCount = Incidents.Count;
        }

        private void OnDrawerHidden(object sender, DrawerHiddenEventArgs e)
        {
            // Passing Guid.Empty clears the current selection; unless an item has that Id, none is
            // selected afterward.
            SelectIncident(Guid.Empty);
        }

        [SuppressMessage("ReSharper", "HeapView.ObjectAllocation.Evident")]
        private async void LoadNextIncidents(ItemVisibilityEventArgs itemVisibilityEventArgs)
        {
            // Loads more only when the item that appeared is the final one: with 25 loaded, only
            // ItemIndex 24 triggers a fetch. It is also skipped while busy and once the provider
            // reports all incidents loaded.
            if (_incidentProvider == null 
                || _incidentProvider.AllIncidentsLoaded 
                || IsBusy 
                || itemVisibilityEventArgs.ItemIndex != Incidents.Count - 1)  // Ignore call when it's not near the end of the collection
                return;

            try
            {
                // This path does not set IsBusy, so refresh stays available while the next batch
                // is fetching.
                await _incidentProvider.FetchNext(25);
                IsLicenseExceeded = false;
            }
            catch (MCLicenseExceededException)
            {
                IsLicenseExceeded = true;
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Error occured while retriving next batch of incidents", ex, this);
            }
        }

        private bool OnRefreshCanExecute()
        {
            return !IsBusy;
        }

        [SuppressMessage("ReSharper", "HeapView.ObjectAllocation.Evident")]
        async void OnSelectCommandExecute(IncidentItem incident)
        {
            // DrawerViewModel must be set before this command runs. The row is marked selected
            // before the drawer request is awaited.
            SelectIncident(incident.Id);

            // The incident is wrapped in a single-item list and tagged with
            // IncidentPageDescriptor.Id.
            await DrawerViewModel.SetRequestedAsync(new List<object> { incident }, IncidentPageDescriptor.Id);
        }

        /// <summary>
        /// Example: with A selected, SelectIncident(B.Id) clears A.IsSelected and marks B;
        /// SelectIncident(A.Id) keeps A; an Id not in the list clears A and leaves the field null.
        /// </summary>
        void SelectIncident(Guid id)
        {
            if (_selectedIncident != null && _selectedIncident.Id != id)
            {
                _selectedIncident.IsSelected = false;
                _selectedIncident = null;
            }

            var incident = Incidents.FirstOrDefault(i => i.Id == id);
            if (incident != null)
            {
                incident.IsSelected = true;
                _selectedIncident = incident;
            }
        }

        private void OnCommandOpenSideMenuExecute()
        {
            // Only a MasterDetailPage main page has a side menu to present; otherwise the command
            // does nothing.
            if (Application.Current.MainPage is MasterDetailPage md)
            {
                md.IsPresented = true;
            }
        }

        [SuppressMessage("ReSharper", "HeapView.ObjectAllocation.Evident")]
        private async Task OnTriggerIncidentCommandExecute()
        {
            var currentPosition = await _geolocationService.GetPositionAsync();

            // Without a position the trigger flow still opens, just with no location passed in.
            if (currentPosition == null)
            {
                // The location could not be retrieved
                await _incidentTriggerService.NavigateToTriggerIncident();
                return;
            }

            // IsCurrentDeviceLocation flags the location as taken from the device position.
            var location =
                new IncidentLocation(currentPosition.Latitude, currentPosition.Longitude) { IsCurrentDeviceLocation = true };

            await _incidentTriggerService.NavigateToTriggerIncident(location);
        }

        /// <summary>
        /// Called from OnDrawerChanged after a new drawer is stored.
        /// </summary>
        private void SubscribeDrawer()
        {
            if (_drawerViewModel != null)
            {
                _drawerViewModel.DrawerHidden += OnDrawerHidden;
            }
        }

        private void UnsubscribeDrawer()
        {
            if (_drawerViewModel != null)
            {
                _drawerViewModel.DrawerHidden -= OnDrawerHidden;
            }
        }

        /// <summary>
        /// Destroy overload.
        /// </summary>
        /// <param name="destroying"></param>
        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);

            // On destroying, the count handler is detached and the injected provider is disposed,
            // so this view model treats the provider as its own to end.
            if (destroying)
            {
                Incidents.CollectionChanged -= IncidentsCollectionChanged;
                _incidentProvider?.Dispose();
            }
        }
        #endregion
    }
}
