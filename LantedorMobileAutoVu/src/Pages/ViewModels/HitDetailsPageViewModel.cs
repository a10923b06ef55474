/*
 * Backs the hit details page. InitializeAsync takes a plate hit from the navigation parameters and
 * assigns it to PlateHit, whose setter runs OnPlateHitChanged. That handler shows the images
 * already in the hit and builds the attribute rows. It then resolves missing unit and patroller
 * names through the REST client and starts background fetches of the rule and of full-size images,
 * which replace what is shown when they arrive. Commands let the user open an image or read,
 * center the map on the first read's location, or open the new-wanted page prefilled with the
 * plate.
 */
using Lantedor.Mobile.Core;
using static Lantedor.Mobile.AutoVu.Pages.Pages;
using TaskExtensions = Lantedor.Mobile.Core.Extensions.TaskExtensions;
using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Workspace.Components;
using Lantedor.Workspace.Components.Maps;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Page = Lantedor.Mobile.Interfaces.Pages;

namespace Lantedor.Mobile.AutoVu.Pages.ViewModels
{
    /// <summary>
    /// The hit is the only per-page input; the four services are set once in the constructor and
    /// never replaced.
    /// </summary>
    public sealed class HitDetailsPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Key looked up in the hit's own attribute map, not a read's, when a shared-permit hit is
        /// shown side by side.
        /// </summary>
        private const string PermitIdAttributeName = "PermitID";

        private readonly IWorkspaceSecurityCenterClient _client;
        private readonly IMapService _mapService;
        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastService;

        /// <summary>
        /// Replaced as a whole new list on each hit change rather than edited in place, so the
        /// binding sees a single property change.
        /// </summary>
        private IList<ISectionRow> _attributes;
        private string _otherDataTile;
        /// <summary>
        /// True only while RetrieveFullResolutionImagesAsync runs; the rule and name lookups never
        /// set it.
        /// </summary>
        private bool _isQuerying;
        /// <summary>
        /// Slot 1 always follows Read1 and slot 2 follows Read2; each first holds the image carried
        /// in the hit and may later be swapped for a full-size one.
        /// </summary>
        private ImageSource _contextImage1;
        private ImageSource _plateImage1;
        private ImageSource _contextImage2;
        private ImageSource _plateImage2;
        private PlateHit _plateHit;
        private Color _ruleColor;
        private string _ruleName;
        private string _unitName;
        private string _patrollerName;
        /// <summary>
        /// True when Read2 has plate text; it decides both which attributes are listed and what
        /// ShowItemCommand opens.
        /// </summary>
        private bool _sideBySide;

        public IList<ISectionRow> Attributes
        {
            get => _attributes;
            set => SetProperty(ref _attributes, value);
        }

        public string OtherDataTitle
        {
            get => _otherDataTile;
            set => SetProperty(ref _otherDataTile, value);
        }

        public bool IsQuerying
        {
            get => _isQuerying;
            set => SetProperty(ref _isQuerying, value);
        }

        public ImageSource ContextImage1
        {
            get => _contextImage1;
            set => SetProperty(ref _contextImage1, value);
        }

        public ImageSource PlateImage1
        {
            get => _plateImage1;
            set => SetProperty(ref _plateImage1, value);
        }

        public ImageSource ContextImage2
        {
            get => _contextImage2;
            set => SetProperty(ref _contextImage2, value);
        }

        public ImageSource PlateImage2
        {
            get => _plateImage2;
            set => SetProperty(ref _plateImage2, value);
        }

        public PlateHit PlateHit
        {
            get => _plateHit;
            // Setting a new hit runs OnPlateHitChanged, which rebuilds everything the page shows
            // from that hit.
            set => SetProperty(ref _plateHit, value, OnPlateHitChanged);
        }

        public Color RuleColor
        {
            get => _ruleColor;
            set => SetProperty(ref _ruleColor, value);
        }

        public string RuleName
        {
            get => _ruleName;
            set => SetProperty(ref _ruleName, value);
        }

        public string UnitName
        {
            get => _unitName;
            set => SetProperty(ref _unitName, value);
        }

        public string PatrollerName
        {
            get => _patrollerName;
            set => SetProperty(ref _patrollerName, value);
        }

        public bool SideBySide
        {
            get => _sideBySide;
            set => SetProperty(ref _sideBySide, value);
        }

        public ActionCommand GoToCommand { get; private set; }
        /// <summary>
        /// The parameter "context" selects the first image or read; any other string selects the
        /// plate image or the second read.
        /// </summary>
        public ActionCommand<string> ShowItemCommand { get; set; }

        public ActionCommand AddToHotListCommand { get; set; }

        /// <summary>
        /// The same navigation service is passed to the base class and also kept for the command
        /// handlers.
        /// </summary>
        public HitDetailsPageViewModel(IWorkspaceSecurityCenterClient client,
                                       INavigationService navigationService,
                                       IMapService mapService,
                                       IToastMessageService toastService)
            : base(navigationService)
        {
            _client = client;
            _navigationService = navigationService;
            _mapService = mapService;
            _toastService = toastService;

            CreateCommands();
        }

        private void CreateCommands()
        {
            GoToCommand = new ActionCommand(OnCommandGoToExecute, OnCommandGoToCanExecute);
            ShowItemCommand = new ActionCommand<string>(OnCommandShowItemExecute);
            AddToHotListCommand = new ActionCommand(OnAddToHotListCommandExecute);
        }

        /// <summary>
        /// Queries each read by id with full-size images, one query per read, and swaps in the
        /// returned context and plate images. A reply missing an image keeps the one already shown.
        /// Read2 is queried only if present and only after Read1's query completes. Any exception
        /// is traced and ends the method, so a failure on Read1 also skips Read2; IsQuerying is
        /// cleared in every case.
        /// </summary>
        private async Task RetrieveFullResolutionImagesAsync()
        {
            try
            {
                IsQuerying = true;

                var read = _plateHit.Read1;
                // The report names both the read id and the read's source id.
                var report = new ReadByIdReport
                {
                    ReadId = read.Id,
                    RetrieveImagesOptions = "FullSize",
                };
                report.Sources.Add(read.SourceId);

                var results = await _client.QueryAsync<LprReadReportResult>(report);
                // Only the first returned read is used; a null result or an empty list leaves the
                // current images as they are.
                if (results != null && results.Reads.Count > 0)
                {
                    var result = results.Reads[0];
                    var contextImage = result.ContextImage?.ToImageSource();
                    var plateImage = result.LprImage?.ToImageSource();

                    if (contextImage != null)
                    {
                        ContextImage1 = contextImage;
                    }

                    if (plateImage != null)
                    {
                        PlateImage1 = plateImage;
                    }
                }

                // The same variables are reused for the second read; a null Read2 ends the work
                // here.
                read = _plateHit.Read2;
                if (read != null)
                {
                    report = new ReadByIdReport
                    {
                        ReadId = read.Id,
                        RetrieveImagesOptions = "FullSize",
                    };
                    report.Sources.Add(read.SourceId);

                    results = await _client.QueryAsync<LprReadReportResult>(report);
                    if (results != null && results.Reads.Count > 0)
                    {
                        var result = results.Reads[0];
                        var contextImage = result.ContextImage?.ToImageSource();
                        var plateImage = result.LprImage?.ToImageSource();

                        if (contextImage != null)
                        {
                            ContextImage2 = contextImage;
                        }

                        if (plateImage != null)
                        {
                            PlateImage2 = plateImage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace($"Unable to retrieve full resolution images", ex);
            }
            finally
            {
                IsQuerying = false;
            }
        }

        /// <summary>
        /// Fetches the rule entity, asking for its Color field, and shows its name. The color is
        /// set only when the SDK returns a hotlist entity, so other rule kinds keep the previous
        /// RuleColor. A null reply changes nothing, and errors are traced.
        /// </summary>
        private async Task RetrieveRuleAsync()
        {
            try
            {
                var rule = await _client.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.Entity>(_plateHit.RuleId, "Color"); // Required to properly parse rule leveraging SDK for consistency

                if (rule != null)
                {
                    RuleName = rule.Name;

                    if (rule is Lantedor.Sdk.Rest.Client.Client.Model.HotlistEntity hotList)
                    {
                        RuleColor = Color.FromHex(hotList.Color);
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace($"Unable to parse rule's information", ex);
            }
        }

        /// <summary>
        /// Opens the new-wanted page with the first read's plate number and state; with no hit it
        /// navigates with null parameters.
        /// </summary>
        private async void OnAddToHotListCommandExecute()
        {
            try
            {
                Page.NewWanted.Parameters navigationParameters = null;
                if (!(PlateHit is null))
                    navigationParameters = new Page.NewWanted.Parameters { PlateNumber = PlateHit?.Read1?.Plate, PlateState = PlateHit?.Read1?.PlateState };

                await _navigationService.NavigateAsync(Page.NewWanted.Id,
                                                       navigationParameters,
                                                       true,
                                                       true
                                                      );
            }
            catch (Exception e)
            {
                Application.Current.Trace("Error while trying to navigate to Add New Hotlist page", e);
            }

        }

        /// <summary>
        /// async void because it is a property-change callback. Exceptions from the awaited name
        /// lookups are only traced, and the rule and image fetches after them run only once
        /// these awaits finish.
        /// </summary>
        private async void OnPlateHitChanged()
        {
            // Nothing is cleared when the hit becomes null, so the properties keep their previous
            // values.
            if (_plateHit == null)
                return;

            // These are the images carried in the hit; RetrieveFullResolutionImagesAsync may
            // replace them later.
            ContextImage1 = _plateHit?.Read1?.ContextImage;
            PlateImage1 = _plateHit?.Read1?.PlateImage;
            ContextImage2 = _plateHit?.Read2?.ContextImage;
            PlateImage2 = _plateHit?.Read2?.PlateImage;
            // A second read counts only if it has plate text; for example, a Read2 whose PlateText
            // is empty still gives the single-read layout.
            SideBySide = !String.IsNullOrEmpty(_plateHit?.Read2?.PlateText);

            var attributes = new List<ISectionRow>();
            // Single-read mode lists every attribute of Read1 in the dictionary's enumeration
            // order. Side-by-side mode lists at most one row, the permit id of a shared-permit
            // hit.
            if (!SideBySide)
            {
                if (_plateHit?.Read1?.Attributes != null)
                {
                    foreach (var kv in _plateHit?.Read1?.Attributes)
                    {
                        attributes.Add(new TextValueRow(kv.Key, kv.Value));
                    }
                }
            }
            else
            {
                // HitType is held as an int, so it is compared with the enum's numeric value.
                if (_plateHit.HitType == (int)HitType.SharedPermit && _plateHit.Attributes.TryGetValue(PermitIdAttributeName, out var permitId))
                {
                    attributes.Add(new TextValueRow(ResourcesProvider.GetString("STE_ENTITY_TYPE_NAME_LPR_SHARED_PERMIT_RULE"), permitId));
                }
            }

            Attributes = attributes;

            // The section title is set only when there are rows; with none, OtherDataTitle keeps
            // whatever it held before.
            if (Attributes.Count > 0)
            {
                OtherDataTitle = ResourcesProvider.GetString("STR_ANALYTICS");
            }

            // A name already on the hit is used as is. Otherwise the unit entity is looked up by
            // SourceId, and an empty id or a null reply leaves UnitName unchanged.
            if (string.IsNullOrEmpty(_plateHit.UnitName))
            {
                if (_plateHit.SourceId != Guid.Empty)
                {
                    try
                    {
                        var unit = await _client.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.Entity>(_plateHit.SourceId);
                        if (unit != null)
                            UnitName = unit.Name;
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Trace($"Unable to retrieve unit's information", ex);
                    }
                }
            }
            else
            {
                UnitName = _plateHit.UnitName;
            }

            // Same rule as the unit name, using PatrollerName and PatrollerId.
            if (string.IsNullOrEmpty(_plateHit.PatrollerName))
            {
                if (_plateHit.PatrollerId != Guid.Empty)
                {
                    try
                    {
                        var patroller = await _client.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.Entity>(_plateHit.PatrollerId);
                        if (patroller != null)
                            PatrollerName = patroller.Name;
                    }
                    catch (Exception ex)
                    {
                        Application.Current.Trace($"Unable to retrieve patroller's information", ex);
                    }
                }
            }
            else
            {
                PatrollerName = _plateHit.PatrollerName;
            }

            // The rule and image fetches are started without being awaited, so they run alongside
            // each other and may finish in any order; the trace below runs right away.
            if (_plateHit?.RuleId != Guid.Empty)
            {
                TaskExtensions.FireAndForget(RetrieveRuleAsync());
            }

            TaskExtensions.FireAndForget(RetrieveFullResolutionImagesAsync());
            Application.Current.Trace("Debug", $"Displaying details for hit {_plateHit.HitType}", $"Hit:{_plateHit.Id} {Environment.NewLine}Rule:{_plateHit.RuleId} {Environment.NewLine}" + $"Timestamp:{_plateHit.Timestamp} {Environment.NewLine}");
        }

        /// <summary>
        /// Enabled when there is no location at all; disabled only when a location exists but is
        /// flagged unknown or null. For example, a hit without Read1 gives true, and the execute
        /// handler then does nothing.
        /// </summary>
        private bool OnCommandGoToCanExecute()
        {
            bool result = true;

            var location = PlateHit?.Read1?.Location;
            if (location != null)
            {
                result = (!location.IsUnknown && !location.IsNull);
            }

            return result;
        }


        /// <summary>
        /// In single-read mode, opens the chosen image full screen, and does nothing when that
        /// image is null. In side-by-side mode, "context" opens Read1's details and any other value
        /// opens Read2's. Navigation errors are traced and shown as a short toast.
        /// </summary>
        private async void OnCommandShowItemExecute(string s)
        {
            if (SideBySide == false)
            {
                try
                {
                    // simple hit: extract the right image and display
                    var image = (s == "context") ? ContextImage1 : PlateImage1;
                    if (image != null)
                    {
                        string title = (s == "context")
                            ? ResourcesProvider.GetString("STE_LABEL_CONTEXT")
                            : ResourcesProvider.GetString("STE_LABEL_PLATE");
                        var parameters = new Page.FullscreenImage.Parameters() { Image = image, Title = title };

                        // The path is the navigation page id followed by the image page id, joined
                        // by a slash.
                        await _navigationService.NavigateAsync(Page.Navigation.Id + "/" + Page.FullscreenImage.Id, parameters, true);
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace("An error has occurred while opening context image", e, this);
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
                }
            }
            else
            {
                try
                {
                    var read = s == "context" ? PlateHit.Read1 : PlateHit.Read2;
                    if (read != null)
                    {
                        var parameters = new ReadDetails.Parameters() { Read = read };
                        await _navigationService.NavigateAsync(ReadDetails.Id, parameters, false, true);
                    }
                }
                catch (Exception e)
                {
                    Application.Current.Trace("An error has occurred while opening context image", e, this);
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
                }
            }
        }


        /// <summary>
        /// Moves the map to a GeoBounds built from Read1's location and 200.0. Once that completes,
        /// it sets a search pin labelled with the plate text and address. With no location or no
        /// map service it does nothing.
        /// </summary>
        private async void OnCommandGoToExecute()
        {
            try
            {
                var location = PlateHit?.Read1?.Location;
                if (location != null && _mapService != null)
                {
                    var viewArea = new GeoBounds(location, 200.0);
                    await _mapService.GoToAsync(viewArea);

                    SearchPinInfo pin = new(location, PlateHit?.Read1?.PlateText, PlateHit?.Read1?.Address);
                    _mapService.SetSearchPin(pin);
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while locating read", e, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_EXECUTE_ACTION"));
            }
        }

        /// <summary>
        /// Base initialization finishes first. Then a hit passed in HitDetails parameters is
        /// assigned, which starts OnPlateHitChanged. ConfigureAwait(true) resumes on the captured
        /// context before the property is set.
        /// </summary>
        public override async System.Threading.Tasks.Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters).ConfigureAwait(true);
            try
            {
                if (parameters is HitDetails.Parameters pageParameters)
                {
                    PlateHit = pageParameters.Hit;
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("Could not navigate to plate details page", e);
            }
        }
    }
}
