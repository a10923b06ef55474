/*
 * Shows one correlated datum together with the data around it. When opened with a main model, it
 * clones that model for display and, if no datum list was passed, queries the correlation service
 * for nearby datums and groups them by type into Values. Selecting a group opens another instance
 * of this page with that group's datums. When opened with a list, it builds a viewer view model
 * for each datum through the formatting service and publishes them as SubModels. Both loads run
 * without being awaited and set IsRefreshing for the duration of their work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Correlation.Common;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using FieldValue = Lantedor.Mobile.Interfaces.Data.FieldValue;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.DatumVisualization.Contracts;
using Lantedor.Plugins.Correlation.Models;
using DryIoc;
using Xamarin.Forms;

namespace Lantedor.Mobile.Correlation.Pages.ViewModels
{
    public sealed class DatumDetailsPageViewModel : PageViewModelBase
    {
        private readonly IContainer _container;
        private readonly ICorrelationService _correlationService;
        private readonly IDatumFormattingService _datumFormattingService;
        private readonly ObservableCollection<TypeItem> _values = new ObservableCollection<TypeItem>();
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;

        private IDatumViewModel _datumViewModel;
        private bool _isRefreshing;
        private IList<IDatumViewModel> _subModels;

        public DatumDetailsPageViewModel(
            IContainer container,
            ICorrelationService correlationService,
            IDatumFormattingService datumFormattingService,
            INavigationService navigationService,
            IToastMessageService toastService)
            : base(navigationService)
        {
            _container = container;
            _correlationService = correlationService;
            _datumFormattingService = datumFormattingService;
            _navigationService = navigationService;
            _toastService = toastService;
            
            GoBackCommand = new ActionCommand(() => NavigationService.GoBackAsync(null, true));
            SelectItemCommand = new ActionCommand<TypeItem>(OnSelectItemCommandExecute);
        }

        public IDatumViewModel DatumViewModel
        {
            get { return _datumViewModel; }
            set { SetProperty(ref _datumViewModel, value); }
        }

        public ActionCommand GoBackCommand { get; }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public ActionCommand<TypeItem> SelectItemCommand { get; }

        public IList<IDatumViewModel> SubModels
        {
            get { return _subModels; }
            set { SetProperty(ref _subModels, value); }
        }

        public ObservableCollection<TypeItem> Values => _values;

        /// <summary>
        /// Builds one DatumViewerViewModel per datum, in input order, inside a task started with
        /// Task.Factory.StartNew. IsRefreshing is reset in finally even when formatting throws.
        /// </summary>
        private async Task FetchDatumsAsync(IList<CorrelatedDatum> datums)
        {
            try
            {
                IsRefreshing = true;
                var subModels = new List<IDatumViewModel>();

                await Task.Factory.StartNew(() =>
                {
                    var s = new System.Diagnostics.Stopwatch();
                    s.Start();
                    foreach (var datum in datums)
                    {
                        // A value becomes the title or description only if it is a string;
                        // otherwise it is null. moreInfo is copied into a new list, which stays
                        // empty when moreInfo is null.
                        var ( mainInfo, secondaryInfo, moreInfo) = _datumFormattingService.GetViewForDatum(datum);

                        var title = mainInfo?.Value as string;
                        var description = secondaryInfo?.Value as string;

                        var values = new List<FieldValue>();
                        if (moreInfo != null)
                        {
                            foreach (var moreInfoData in moreInfo)
                            {
                                values.Add(moreInfoData);
                            }
                        }
                        var datumIcon = _datumFormattingService.GetIcon(datum);
                        // The icon is kept only when it is a DatumImageWrapper; any other icon, or
                        // none, leaves the viewer without an image.
                        var icon = (datumIcon?.Icon as DatumImageWrapper)?.ImageSource;


                        var vm = new DatumViewerViewModel(_container, _toastService, _navigationService);
                        vm.Initialize(datum, title, description, icon, values);
                        // Unlike the cloned main model, which hides its title, each list entry
                        // shows both its title and its description.
                        vm.ShowTitle = true;
                        vm.ShowDescription = true;
                        subModels.Add(vm);
                    }
                    s.Stop();
                });

                // Assigned once, after the task ends, so the view receives the complete list in a
                // single property change.
                SubModels = subModels;
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        private async Task QueryRelatedDataAsync(CorrelatedDatum datum)
        {
            try
            {
                IsRefreshing = true;
                // Values is cleared before the null check, so a null datum leaves the list empty.
                _values.Clear();

                if (datum != null)
                {
                    var location = new GeoCoordinate(datum.Location.Latitude, datum.Location.Longitude);
                    // Related data means the datums returned for a 500 metre distance and a
                    // one-day time span around this datum's location; datum.Location must be
                    // non-null.
                    var datums = await _correlationService.QueryAsync(location, Distance.FromMeters(500), TimeSpan.FromDays(1));

                    if (datums != null)
                    {
                        // Produces one TypeItem per datum type; for example, five results of two
                        // types give two entries, each holding its own datums.
                        var groups = datums.GroupBy(x => x.CorrelatedDatumType);
                        // Read once before the loop. The correlation service must also implement
                        // IRegistrationService, or this cast throws; a type with no matching
                        // registration gets a null name.
                        var registrations = ((IRegistrationService)_correlationService).ListRegistrations();
                        foreach (var group in groups)
                        {
                            var registration = registrations.FirstOrDefault(x => x.PluginDatasourceType == group.Key);
                            var regName = registration?.PluginDatatypeName;

                            // Groups from GroupBy are never empty, so FirstOrDefault always yields
                            // a record; a missing icon gives the group a null image.
                            var icon = _datumFormattingService.GetIcon(group.FirstOrDefault());

                            _values.Add(new TypeItem(regName, (icon?.Icon as DatumImageWrapper)?.ImageSource, group.ToList()));
                        }
                    }
                }
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// The loads below are started without awaiting, so InitializeAsync returns while data is
        /// still loading.
        /// </summary>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            if (parameters is Pages.DatumDetails.Parameters pageParameters)
            {
                var mainModel = pageParameters.MainModel;
                var subDatums = pageParameters.SubModels;

                // Set the title
                Title = pageParameters.Title;

                // Clone the view model
                if (mainModel != null)
                {
                    // A fresh viewer is built from the caller's model, so the display flags set
                    // here leave the caller's instance unchanged.
                    var clone = new DatumViewerViewModel(_container, _toastService, _navigationService);
                    clone.Initialize(mainModel.Datum, mainModel.Title, mainModel.Description, mainModel.Icon, mainModel.Values);
                    clone.ShowTitle = false;
                    clone.ShowDescription = true;
                    DatumViewModel = clone;
                }

                // A passed list takes precedence. Related data is queried only when no list was
                // passed and the main model has a datum; with neither, nothing is loaded.
                if (subDatums == null && mainModel?.Datum != null)
                {
                    // Query related data
                    QueryRelatedDataAsync(mainModel.Datum).FireAndForget();
                }
                else if (subDatums != null)
                {
                    FetchDatumsAsync(subDatums).FireAndForget();
                }
            }
        }

        /// <summary>
        /// DatumViewModel is set only on a page opened with a main model. The page opened here gets
        /// MainModel null, so it shows the group through FetchDatumsAsync and its own selections do
        /// nothing.
        /// </summary>
        private async void OnSelectItemCommandExecute(TypeItem item)
        {
            if (_datumViewModel != null)
            {
                var pageParameters = new Pages.DatumDetails.Parameters
                {
                    MainModel = null,
                    SubModels = item.Datums,
                    Title = item.Name
                };
                await _navigationService.NavigateAsync(Pages.DatumDetails.Id, pageParameters);
            }
        }
    }

    /// <summary>
    /// Holds one type's datums, with a name that may be null and an icon taken from the group's
    /// first datum by QueryRelatedDataAsync.
    /// </summary>
    public sealed class TypeItem
    {
        public TypeItem(string name, ImageSource icon, IList<CorrelatedDatum> datums)
        {
            Name = name;
            Icon = icon;
            Datums = datums;
        }

        public IList<CorrelatedDatum> Datums { get; }

        public ImageSource Icon { get; }

        public string Name { get; }

        public override string ToString()
        {
            // Gives the runtime type name and Name, as in "TypeItem - X"; a null Name leaves
            // nothing after the dash.
            return GetType().Name + " - " + Name;
        }
    }
}
