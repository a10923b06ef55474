/*
 * Shows the details of one license plate read. Assigning PlateRead, usually from InitializeAsync
 * with navigation parameters, runs OnPlateReadChanged. That method copies the read's images and
 * attributes into bindable properties, looks up unit and patroller names through the client when
 * the read lacks them, and then starts a background query for full-size images that replace the
 * first ones as they arrive. The three commands center the map on the read with a pin, open the
 * context or plate image full screen, or open the new hotlist page prefilled from the read.
 * Handler failures are traced, and the map and image commands also show a toast.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

using Environment = System.Environment;

using Client = Lantedor.Sdk.Rest.Client.Client;

using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls;
using static Lantedor.Mobile.Interfaces.Pages;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace.Components.Maps;

using IRead = Lantedor.Sdk.Rest.Client.Client.Interfaces.IRead;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// Represents the view model for the license plate read details page
    /// </summary>
    public sealed class ReadDetailsPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Services are set once in the constructor and never reassigned; _navigationService is the
        /// same instance passed to the base class.
        /// </summary>
        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IMapService _mapService;
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;

        /// <summary>
        /// Each backing field below is written only through SetProperty in its property setter, so
        /// the bound view is notified of every assignment.
        /// </summary>
        private IList<ISectionRow> _attributes;
        private bool _isQuerying;
        private ImageSource _contextImage;
        private ImageSource _plateImage;
        private PlateRead _plateRead;
        private string _unitName;
        private string _patrollerName;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the additional attributes associated with the camera who gathered the current <see cref="PlateRead"/>.
        /// </summary>
        public IList<ISectionRow> Attributes
        {
            get => _attributes;
            set => SetProperty(ref _attributes, value);
        }

        /// <summary>
        /// Gets a value indicating if a query is in progress.
        /// </summary>
        public bool IsQuerying
        {
            get => _isQuerying;
            set => SetProperty(ref _isQuerying, value);
        }

        /// <summary>
        /// An image providing context for a license plate read.
        /// </summary>
        public ImageSource ContextImage
        {
            get => _contextImage;
            set => SetProperty(ref _contextImage, value);
        }

        /// <summary>
        /// An image with the license plate number for a license plate read.
        /// </summary>
        public ImageSource PlateImage
        {
            get => _plateImage;
            set => SetProperty(ref _plateImage, value);
        }

        /// <summary>
        /// Gets/Sets the currently-displayed LPR read's model.
        /// </summary>
        public PlateRead PlateRead
        {
            get => _plateRead;
            // The callback passed to SetProperty is how a new read reloads images, attributes and
            // names; writing _plateRead directly would skip all of that.
            set => SetProperty(ref _plateRead, value, OnPlateReadChanged);
        }

        /// <summary>
        /// Gets the Unit name of the camera that generated the current <see cref="PlateRead"/>.
        /// </summary>
        public string UnitName
        {
            get => _unitName;
            set => SetProperty(ref _unitName, value);
        }

        /// <summary>
        /// Gets the Patroller name that generated the current <see cref="PlateRead"/>.
        /// </summary>
        public string PatrollerName
        {
            get => _patrollerName;
            set => SetProperty(ref _patrollerName, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Gets the command used to go to the location where the read was captured.
        /// </summary>
        public ActionCommand GoToCommand { get; private set; }

        /// <summary>
        /// Gets the command used to open image in a full size view.
        /// </summary>
        public ActionCommand<string> ShowFullImageCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command used to add a new hotlist from the current <see cref="PlateRead"/>
        /// </summary>
        public ActionCommand AddToHotListCommand { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates a new instance of the <see cref="ReadDetailsPageViewModel"/> class.
        /// </summary>
        /// <param name="client">The <see cref="IWorkspaceSecurityCenterClient"/> object for making SecurityCenter requests.</param>
        /// <param name="navigationService">The <see cref="INavigationService"/> object used for navigation.</param>
        /// <param name="mapService">The <see cref="IMapService"/> object used to interact with the map.</param>
        /// <param name="toastService">The <see cref="IToastMessageService"/> object used to display toast messages.</param>
        public ReadDetailsPageViewModel(IWorkspaceSecurityCenterClient client, INavigationService navigationService, IMapService mapService, IToastMessageService toastService) : base(navigationService)
        {
            _client = client;
            _navigationService = navigationService;
            _mapService = mapService;
            _toastService = toastService;

            // The commands are created in the constructor so they exist before the view binds to
            // them.
            CreateCommands();
        }

        private void CreateCommands()
        {
            // Only GoToCommand has a can-execute check; the image and hotlist commands are always
            // enabled and check their own preconditions when run.
            GoToCommand = new ActionCommand(OnCommandGoToExecute, OnCommandGoToCanExecute);
            ShowFullImageCommand = new ActionCommand<string>(OnCommandShowContextImageExecute);
            AddToHotListCommand = new ActionCommand(OnAddToHotListCommandExecute);
        }

        /// <summary>
        /// Queries a ReadByIdReport for the current read, restricted to its source and asking for
        /// full-size images, and uses only the first returned read. IsQuerying is true for the
        /// whole query and is reset in finally, even after a failure. Exceptions are traced and not
        /// rethrown, because the caller does not await this task.
        /// </summary>
        private async Task RetrieveFullResolutionImagesAsync()
        {
            try
            {
                IsQuerying = true;

                var report = new Sdk.Rest.Client.Client.Reports.ReadByIdReport();
                // _plateRead is not null-checked here; OnPlateReadChanged, the only caller, has
                // already returned early on a null read.
                report.ReadId = _plateRead.Id;
                report.RetrieveImagesOptions = "FullSize";
                report.Sources.Add(_plateRead.SourceId);

                var results = await _client.QueryAsync<Sdk.Rest.Client.Client.Reports.LprReadReportResult>(report);

                if (results != null)
                {
                    ImageSource contextImage = null;
                    ImageSource plateImage = null;

                    var read = results.Reads.FirstOrDefault();

                    if (read != null)
                    {
                        contextImage = read.ContextImage?.ToImageSource();
                        plateImage = read.LprImage?.ToImageSource();
                    }

                    // Each image is replaced only when a full-size version came back, so a missing
                    // or failed image keeps the picture already on screen.
                    if (contextImage != null)
                    {
                        ContextImage = contextImage;
                    }

                    if (plateImage != null)
                    {
                        PlateImage = plateImage;
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Unable to retrieve full resolution images", ex);
            }
            finally
            {
                IsQuerying = false;
            }
        }

        /// <summary>
        /// This is async void, so nothing awaits it; the catch keeps a navigation failure from
        /// escaping as an unobserved exception.
        /// </summary>
        private async void OnAddToHotListCommandExecute()
        {
            // Navigate to the creation page, inject the PlateRead properties as default values
            try
            {
                NewWanted.Parameters navigationParameters = null;
                // With no current read the parameters stay null and the hotlist page opens without
                // prefilled plate number or state.
                if (PlateRead != null)
                    navigationParameters = new NewWanted.Parameters
                    {
                        PlateNumber = PlateRead?.Plate,
                        PlateState = PlateRead?.PlateState
                    };

                await base.NavigationService.NavigateAsync(NewWanted.Id, navigationParameters, true);
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while trying to navigate to Add New Hotlist page", e);
            }
        }

        #endregion

        #region Bindings
        /// <summary>
        /// Returns immediately on null, so clearing PlateRead leaves the previous images,
        /// attributes and names on screen. Images and the attribute list are set before the first
        /// await, so they appear right away. The unit lookup and the patroller lookup then run one
        /// after the other, and the full-resolution fetch starts only after both finish.
        /// </summary>
        private async void OnPlateReadChanged()
        {
            if (_plateRead == null)
                return;

            ContextImage = _plateRead?.ContextImage;
            PlateImage = _plateRead?.PlateImage;

            // A new list is built and assigned, rather than the existing one being changed, so the
            // binding sees a new Attributes value; a read with null Attributes yields an empty
            // list.
            var attributes = new List<ISectionRow>();
            if (_plateRead.Attributes != null)
            {
                foreach (var kv in _plateRead.Attributes)
                {
                    attributes.Add(new TextValueRow(kv.Key, kv.Value));
                }
            }
            Attributes = attributes;

            // A name already on the read is used as is; otherwise the unit entity is fetched by
            // SourceId. If SourceId is Guid.Empty or the lookup returns null, UnitName keeps its
            // previous value.
            if (string.IsNullOrEmpty(_plateRead.UnitName))
            {
                if (_plateRead.SourceId != Guid.Empty)
                {
                    var unit = await _client.GetEntityAsync<Sdk.Rest.Client.Client.Model.Entity>(_plateRead.SourceId);
                    if (unit != null)
                        UnitName = unit.Name;
                }
            }
            else
            {
                UnitName = _plateRead.UnitName;
            }

            // The patroller name is resolved the same way as the unit name, using PatrollerId as
            // the entity to fetch.
            if (string.IsNullOrEmpty(_plateRead.PatrollerName))
            {
                if (_plateRead.PatrollerId != Guid.Empty)
                {
                    var patroller = await _client.GetEntityAsync<Sdk.Rest.Client.Client.Model.Entity>(_plateRead.PatrollerId);
                    if (patroller != null)
                        PatrollerName = patroller.Name;
                }
            }
            else
            {
                PatrollerName = _plateRead.PatrollerName;
            }


            // Started without awaiting, so this handler returns while full-size images are still
            // loading; IsQuerying tracks their progress.
            RetrieveFullResolutionImagesAsync().FireAndForget();

            Application.Current.Trace("Debug",
                $"Displaying details for read {_plateRead.PlateText}",
                $"Read:{_plateRead.Id} {Environment.NewLine}{Environment.NewLine}" + 
                $"Location:{_plateRead.Address} {_plateRead.Location} {Environment.NewLine}" +
                $"Timestamp:{_plateRead.Timestamp} {Environment.NewLine}");
        }

        #endregion

        #region Commands Implementation

        /// <summary>
        /// Only a GeoCoordinate that is unknown or null disables the command. A null read, a
        /// missing location or a non-GeoCoordinate location leaves it enabled, and
        /// OnCommandGoToExecute then does nothing because its type check fails.
        /// </summary>
        private bool OnCommandGoToCanExecute()
        {
            var canExecute = true;

            var location = PlateRead?.Location;
            if (location is GeoCoordinate geoCoordinate)
            {
                canExecute = !geoCoordinate.IsUnknown && !geoCoordinate.IsNull;
            }
            
            return canExecute;
        }

        /// <summary>
        /// The argument "context" selects ContextImage and any other value, null included, selects
        /// PlateImage. Nothing opens when the selected image is still null.
        /// </summary>
        private async void OnCommandShowContextImageExecute(string s)
        {
            try
            {
                var image = s == "context" ? ContextImage : PlateImage;
                if (image != null)
                {
                    var title = s == "context" ? ResourcesProvider.GetString("STE_LABEL_CONTEXT") : ResourcesProvider.GetString("STE_LABEL_PLATE");

                    var parameters = new Lantedor.Mobile.Interfaces.Pages.FullscreenImage.Parameters
                    {
                        Image = image,
                        Title = title
                    };

                    // The route joins the Navigation page id and the fullscreen image page id with
                    // a slash, so the image page opens under the navigation page.
                    await _navigationService.NavigateAsync($"{Interfaces.Pages.Navigation.Id}/{Lantedor.Mobile.Interfaces.Pages.FullscreenImage.Id}", parameters, true);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while opening context image", e, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        private async void OnCommandGoToExecute()
        {
            try
            {
                var location = PlateRead?.Location;
                // Both the location type and a non-null map service are required; if either is
                // missing the command silently does nothing.
                if (location is GeoCoordinate coordinates && _mapService != null)
                {
                    // The map is moved to a 200 meter area around the read before the pin is
                    // placed. The pin is labelled with the plate text and address.
                    var viewArea = new GeoBounds(coordinates, meters: 200);
                    await _mapService.GoToAsync(viewArea);

                    var pin = new SearchPinInfo(coordinates, PlateRead.PlateText, PlateRead.Address);
                    _mapService.SetSearchPin(pin);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while locating read", e, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }
        #endregion

        #region Lifecycle events

        /// <summary>
        /// The base initialization runs before anything here. PlateRead is set only when the
        /// parameters are ReadDetails.Parameters; the title is set in every case. The PlateRead
        /// setter starts OnPlateReadChanged without awaiting it, so this method can finish before
        /// names and images have loaded.
        /// </summary>
        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            try
            {
                if (parameters is Pages.ReadDetails.Parameters pageParameters)
                {
                    PlateRead = pageParameters.Read;
                }

                Title = ResourcesProvider.GetString("STE_LABEL_READ");
            }
            catch (Exception e)
            {
                Application.Current.Trace("Could not navigate to plate details page", e);
            }
        }

        #endregion
    }
}
