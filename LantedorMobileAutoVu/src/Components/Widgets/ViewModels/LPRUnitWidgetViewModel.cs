/*
 * Shows the most recent licence plate read or hit for an AutoVu entity, which is either an LPR
 * unit or a patroller, in a widget that slides up when new data arrives. SetManagedItem extracts
 * the entity, and SetEntityAsync gathers source and device ids, registers an event filter for
 * "LprHit" and "LprRead" and subscribes to EventReceived. OnEventReceived screens each event by
 * its source and hands it to ProcessEvent, which builds a PlateWidgetData on the main thread. Read
 * images are cached by plate, up to five of them, so that a later hit on the same plate can show
 * the image. When the widget is opened from an alarm, live events are dropped and a single report
 * result near the trigger time is queried instead. The two commands navigate to plate details or
 * to the plate report page, and Destroy removes the registered filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.AutoVu.Pages;
using static Lantedor.Mobile.AutoVu.Pages.Pages;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Widgets.ViewModels;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Args;
using Lantedor.Sdk.Rest.Client.Client.Event;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Helpers;
using Xamarin.Forms;

namespace Lantedor.Mobile.AutoVu.Components.Widgets.ViewModels
{
    public sealed class LPRUnitWidgetViewModel : WidgetViewModel
    {
        /// <summary>
        /// A bindable snapshot of one plate event. Which constructor is used decides which of
        /// PlateRead and PlateHit is set, and the other stays null; OnCommandTappedExecute relies
        /// on this to choose the details page.
        /// </summary>
        public class PlateWidgetData : Bindable
        {
            private string _plate;

            private string _plateState;

            private ImageSource _contextImage;

            private DateTime _timestamp;

            private Guid _ruleId;

            /// <summary>
            /// Returns the hit's id when built from a hit, otherwise the read's id.
            /// </summary>
            public Guid Id => PlateHit == null ? PlateRead.Id : PlateHit.Id;

            public string Plate
            {
                get
                {
                    return _plate;
                }
                set
                {
                    SetProperty(ref _plate, value, "Plate");
                }
            }

            public string PlateState
            {
                get
                {
                    return _plateState;
                }
                set
                {
                    SetProperty(ref _plateState, value, "PlateState");
                }
            }

            public ImageSource ContextImage
            {
                get
                {
                    return _contextImage;
                }
                set
                {
                    SetProperty(ref _contextImage, value, "ContextImage");
                }
            }

            public DateTime Timestamp
            {
                get
                {
                    return _timestamp;
                }
                set
                {
                    SetProperty(ref _timestamp, value, "Timestamp");
                }
            }

            public Guid RuleId
            {
                get
                {
                    return _ruleId;
                }
                set
                {
                    SetProperty(ref _ruleId, value, "RuleId");
                }
            }

            internal PlateRead PlateRead { get; }

            internal PlateHit PlateHit { get; }

            public PlateWidgetData(PlateRead read)
            {
                Plate = read.Plate;
                PlateState = read.PlateState;
                ContextImage = read.ContextImage;
                Timestamp = read.Timestamp;
                PlateRead = read;
            }

            /// <summary>
            /// Copies plate fields from Read1, falling back to Read2. If both are null, Plate,
            /// PlateState and ContextImage stay null, which is why ProcessEvent checks Plate for
            /// null before the cache lookup. ContextImage may also be filled later from the read
            /// image cache.
            /// </summary>
            public PlateWidgetData(PlateHit hit)
            {
                if (hit.Read1 != null)
                {
                    Plate = hit.Read1.Plate;
                    PlateState = hit.Read1.PlateState;
                    ContextImage = hit.Read1.ContextImage;
                }
                else if (hit.Read2 != null)
                {
                    Plate = hit.Read2.Plate;
                    PlateState = hit.Read2.PlateState;
                    ContextImage = hit.Read2.ContextImage;
                }
                Timestamp = hit.Timestamp;
                RuleId = hit.RuleId;
                PlateHit = hit;
            }
        }

        /// <summary>
        /// Set by PostSlide; it guards StopMonitoring so PlateData is cleared only once per hide.
        /// </summary>
        private bool _isMonitoring;

        /// <summary>
        /// Maps plate text to the context image of its latest read. Entries are added by
        /// ProcessEvent and ProcessReportResult and capped at five, and a hit for the same plate
        /// consumes its entry.
        /// </summary>
        private Dictionary<string, ImageSource> _lastPlateReadImageReferences = new Dictionary<string, ImageSource>();

        /// <summary>
        /// Type of the last live plate event. It selects the report type and HitsOnly flag used by
        /// LatestEventsCommand, and keeps the enum's default value until an event arrives.
        /// </summary>
        private PlateReportType _lastEventReportType;

        private readonly INavigationService _navigationService;

        private readonly IToastMessageService _toastService;

        /// <summary>
        /// Recreated by every SetEntityAsync call and cancelled whenever new plate data is
        /// processed.
        /// </summary>
        private CancellationTokenSource _cancellationSource;

        /// <summary>
        /// Id returned by AddFilter. Guid.Empty means no filter has been registered yet, so
        /// RemoveFilter is skipped in that case.
        /// </summary>
        private Guid _registeredFilter;

        private Guid _autoVuEntityGuid;

        /// <summary>
        /// Ids that hits are accepted from: the LPR unit itself, or the patroller. Reads also fall
        /// back to this list when _devices is empty.
        /// </summary>
        private readonly List<Guid> _hitSources = new List<Guid>();

        /// <summary>
        /// Device ids under the monitored unit or units; incoming reads are matched against these
        /// first.
        /// </summary>
        private readonly List<Guid> _devices = new List<Guid>();

        private Entity _autoVuEntity;

        public Entity AutoVuEntity
        {
            get
            {
                return _autoVuEntity;
            }
            set
            {
                SetProperty(ref _autoVuEntity, value);
            }
        }

        private string _ruleName;

        public string RuleName
        {
            get
            {
                return _ruleName;
            }
            set
            {
                SetProperty(ref _ruleName, value);
            }
        }

        private PlateWidgetData _plateData;

        public PlateWidgetData PlateData
        {
            get
            {
                return _plateData;
            }
            set
            {
                // The callback resets rule colour and layout and asks the drawer to slide up, so
                // every new plate reveals the widget.
                SetProperty(ref _plateData, value, delegate
                {
                    OnPlateDataChanged();
                }, "PlateData");
            }
        }

        private ActionCommand _latestEventsCommand;

        public ActionCommand LatestEventsCommand
        {
            get
            {
                return _latestEventsCommand;
            }
            set
            {
                SetProperty(ref _latestEventsCommand, value);
            }
        }

        private ActionCommand _tappedCommand;

        public ActionCommand TappedCommand
        {
            get
            {
                return _tappedCommand;
            }
            set
            {
                SetProperty(ref _tappedCommand, value);
            }
        }

        private Color _ruleColor = Color.Transparent;

        public Color RuleColor
        {
            get
            {
                return _ruleColor;
            }
            set
            {
                SetProperty(ref _ruleColor, value);
            }
        }

        public LPRUnitWidgetViewModel(IWorkspaceSecurityCenterClient scClient, INavigationService navigationService, IToastMessageService toastService, IPageDialogService pageDialogService, IExternalModuleActionService externalModuleActionService)
            : base(scClient, pageDialogService, externalModuleActionService)
        {
            _navigationService = navigationService;
            _toastService = toastService;
            LatestEventsCommand = new ActionCommand(OnCommandLatestEventsExecute);
            // ObservesProperty re-evaluates CanExecute whenever PlateData changes, so tapping is
            // disabled while no plate is shown.
            TappedCommand = new ActionCommand(OnCommandTappedExecute, OnCommandTappedCanExecute).ObservesProperty(() => PlateData);
        }

        /// <summary>
        /// Runs when the widget is opened under a parent such as an alarm. A collection parent
        /// contributes only its first element. For an alarm, live events are unsubscribed so
        /// incoming plates cannot overwrite the alarm's plate. A report for the trigger time is
        /// then queried. Any TriggerEvent other than the two known strings leaves resultItem null,
        /// so nothing is displayed. Exceptions are traced rather than propagated.
        /// </summary>
        public override async Task PostSecondaryWidgetCreationAction(object parent)
        {
            try
            {
                await base.PostSecondaryWidgetCreationAction(parent);
                object parentObj = null;
                if (parent is IEnumerable<object> enumerale)
                {
                    parentObj = enumerale.FirstOrDefault();
                }
                else
                {
                    parentObj = parent;
                }
                if (parentObj is Lantedor.Mobile.Interfaces.Services.IAlarmInstance alarm)
                {
                    UnsubscribeSecurityCenterClient();
                    PlateResultItem resultItem = null;
                    if (alarm.TriggerEvent == "LprRead")
                    {
                        resultItem = await GetLprReadAsync(alarm.TriggerTime, alarm.SourceId);
                    }
                    else if (alarm.TriggerEvent == "LprHit")
                    {
                        resultItem = await GetLprHitAsync(alarm.TriggerTime, alarm.SourceId);
                    }
                    if (resultItem != null)
                    {
                        ProcessReportResult(resultItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Error while executing PostSecondaryWidgetCreationAction", ex);
            }
        }

        /// <summary>
        /// Showing the drawer in any state other than Hidden starts monitoring, and hiding it
        /// clears the shown plate through StopMonitoring.
        /// </summary>
        public override void PostSlide(DrawerState neededState)
        {
            if (neededState != DrawerState.Hidden)
            {
                StartMonitoring();
            }
            else
            {
                StopMonitoring();
            }
            base.PostSlide(neededState);
        }

        /// <summary>
        /// The guid is reset before extraction so a failed or null extraction leaves no stale id
        /// behind. SetEntityAsync runs after the base call and rebuilds the sources, devices and
        /// event filter for the new entity.
        /// </summary>
        public override async Task SetManagedItem(object managedItem, IEntitiesPrivileges entitiesPrivileges, bool isCompact = false)
        {
            _autoVuEntityGuid = Guid.Empty;
            _autoVuEntity = await this.ExtractEntityAsync<Entity>(managedItem);
            await base.SetManagedItem(managedItem, entitiesPrivileges);
            await SetEntityAsync();
        }

        /// <summary>
        /// Limits a report to one result within 250 ms on either side of the given time. For
        /// example, a trigger at 12:00:00.500 queries 12:00:00.250 through 12:00:00.750.
        /// EntityLookup is requested so the result carries names for ids.
        /// </summary>
        private void AddCommonReportFields(ref BaseReport report, DateTime time)
        {
            report.EntityLookup = true;
            report.MaxResultsCount = 1;
            report.EnableStreamedResponse = false;
            report.TimeStart = time.AddMilliseconds(-250.0);
            report.TimeEnd = time.AddMilliseconds(250.0);
        }

        /// <summary>
        /// Queries hits for one unit with thumbnail images, ordered ascending so FirstOrDefault
        /// gives the earliest hit in the window. Patroller and unit names are looked up by the
        /// Read1 ids, and a missing key leaves that name null. Returns null when there is no hit or
        /// when building the item throws.
        /// </summary>
        private async Task<PlateResultItem> GetLprHitAsync(DateTime timeStamp, Guid lprUnit)
        {
            HitReport report = new HitReport
            {
                RetrieveImagesOptions = "Thumbnail",
                OrderResultByTimestampAscending = true
            };
            report.Units.Add(lprUnit);
            BaseReport baseReport = report;
            AddCommonReportFields(ref baseReport, timeStamp);
            LprHitReportResult hitReportResult = await ((IQuerySource)base.WorkspaceSecurityCenterClient).QueryAsync<LprHitReportResult>(report);
            IHit hit = hitReportResult?.Hits?.FirstOrDefault();
            PlateResultItem item = null;
            if (hit != null)
            {
                try
                {
                    hitReportResult.EntityLookup.TryGetValue(hit.Read1PatrollerId, out string patroller);
                    hitReportResult.EntityLookup.TryGetValue(hit.Read1UnitId, out string lprUnitName);
                    item = new PlateResultItem(hit, patroller, lprUnitName);
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("Error while parsing hit report result", ex);
                }
            }
            return item;
        }

        /// <summary>
        /// Same as GetLprHitAsync but for reads, using the read's own patroller and unit ids for
        /// the name lookup.
        /// </summary>
        private async Task<PlateResultItem> GetLprReadAsync(DateTime timeStamp, Guid lprUnit)
        {
            ReadReport report = new ReadReport
            {
                RetrieveImagesOptions = "Thumbnail",
                OrderResultByTimestampAscending = true
            };
            report.Units.Add(lprUnit);
            BaseReport baseReport = report;
            AddCommonReportFields(ref baseReport, timeStamp);
            LprReadReportResult readReportResult = await ((IQuerySource)base.WorkspaceSecurityCenterClient).QueryAsync<LprReadReportResult>(report);
            IRead read = readReportResult?.Reads?.FirstOrDefault();
            PlateResultItem item = null;
            if (read != null)
            {
                try
                {
                    readReportResult.EntityLookup.TryGetValue(read.PatrollerId, out string patroller);
                    readReportResult.EntityLookup.TryGetValue(read.UnitId, out string lprUnitName);
                    item = new PlateResultItem(read, patroller, lprUnitName);
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("Error while parsing read report result", ex);
                }
            }
            return item;
        }

        /// <summary>
        /// Does nothing when no client is available; otherwise OnEventReceived starts receiving all
        /// client events, and filtering by source happens there.
        /// </summary>
        private void SubscribeSecurityCenterClient()
        {
            if (base.WorkspaceSecurityCenterClient != null)
            {
                base.WorkspaceSecurityCenterClient.EventReceived += OnEventReceived;
            }
        }

        private void UnsubscribeSecurityCenterClient()
        {
            if (base.WorkspaceSecurityCenterClient != null)
            {
                base.WorkspaceSecurityCenterClient.EventReceived -= OnEventReceived;
            }
        }

        private void StartMonitoring()
        {
            if (!_isMonitoring)
            {
                _isMonitoring = true;
            }
        }

        private void StopMonitoring()
        {
            if (_isMonitoring)
            {
                PlateData = null;
                _isMonitoring = false;
            }
        }

        /// <summary>
        /// Fetches the rule entity with its "Color" field and shows its name. The colour is taken
        /// from whichever of the hotlist, overtime rule or permit types the entity is. Fetch
        /// failures and hex parse failures are only traced, so RuleColor keeps the Transparent
        /// value that OnPlateDataChanged set. This is started only after PlateData is assigned, so
        /// that reset happens before the colour is applied.
        /// </summary>
        private async Task SetLprRuleColorAsync(Guid ruleId)
        {
            Entity rule = null;
            try
            {
                rule = await base.WorkspaceSecurityCenterClient.GetEntityAsync<Entity>(ruleId, "Color");
                RuleName = rule.Name;
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("Debug", $"Error while retrieving hotlist {ruleId}", ex, this);
            }
            if (rule != null)
            {
                try
                {
                    if (rule is HotlistEntity hotlist && !string.IsNullOrEmpty(hotlist.Color))
                    {
                        RuleColor = Color.FromHex(hotlist.Color);
                    }
                    if (rule is OvertimeRuleEntity otRule && !string.IsNullOrEmpty(otRule.Color))
                    {
                        RuleColor = Color.FromHex(otRule.Color);
                    }
                    if (rule is PermitEntity permitRule && !string.IsNullOrEmpty(permitRule.Color))
                    {
                        RuleColor = Color.FromHex(permitRule.Color);
                    }
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to parse color", ex);
                }
            }
        }

        /// <summary>
        /// Accepts only read and hit events. The report type is recorded before dispatch, and
        /// bindable state is changed inside BeginInvokeOnMainThread so that it is updated on the UI
        /// thread.
        /// </summary>
        private void ProcessEvent(EventBase @event)
        {
            if (@event is LprReadEvent || @event is LprHitEvent)
            {
                _lastEventReportType = ((@event is LprReadEvent) ? PlateReportType.Read : PlateReportType.Hit);
                _cancellationSource?.Cancel();
                Xamarin.Forms.Device.BeginInvokeOnMainThread(delegate
                {
                    // Clears the previous rule name; only hits set a new one, through
                    // SetLprRuleColorAsync.
                    RuleName = string.Empty;
                    if (@event is LprReadEvent lprReadEvent)
                    {
                        PlateData = new PlateWidgetData(new PlateRead(lprReadEvent));
                        if (PlateData.ContextImage != null)
                        {
                            // Remove before Add replaces an existing entry for the plate, because
                            // Dictionary.Add throws on a duplicate key.
                            _lastPlateReadImageReferences.Remove(PlateData.Plate);
                            _lastPlateReadImageReferences.Add(PlateData.Plate, PlateData.ContextImage);
                            // Keeps at most five plates: adding a sixth distinct plate makes Count
                            // 6, and the first enumerated entry is dropped.
                            if (_lastPlateReadImageReferences.Count > 5)
                            {
                                _lastPlateReadImageReferences.Remove(_lastPlateReadImageReferences.First().Key);
                            }
                        }
                    }
                    else if (@event is LprHitEvent hitEvent)
                    {
                        PlateWidgetData data = new PlateWidgetData(new PlateHit(hitEvent));
                        // A hit reuses the cached read image for its plate and removes the entry,
                        // so each cached image is attached to at most one hit.
                        if (data.Plate != null && _lastPlateReadImageReferences.TryGetValue(data.Plate, out var value))
                        {
                            data.ContextImage = value;
                            _lastPlateReadImageReferences.Remove(data.Plate);
                        }
                        PlateData = data;
                        SetLprRuleColorAsync(PlateData.RuleId).FireAndForget();
                    }
                    Xamarin.Forms.Application.Current.Trace("Performance", "Received plate data " + PlateData.Plate, $"Read:{_plateData.Id} {Environment.NewLine}Rule:{PlateData.RuleId} {Environment.NewLine}" + $"Is hit:{PlateData.PlateHit != null} {Environment.NewLine}" + $"Timestamp:{PlateData.Timestamp} {Environment.NewLine}");
                });
            }
        }

        /// <summary>
        /// Displays an item from a report query, as used for alarms. Unlike ProcessEvent, it caches
        /// the image for both hits and reads, does not update _lastEventReportType, and does not
        /// fetch the rule colour.
        /// </summary>
        private void ProcessReportResult(PlateResultItem item)
        {
            if (item != null)
            {
                _cancellationSource?.Cancel();
                Xamarin.Forms.Device.BeginInvokeOnMainThread(delegate
                {
                    RuleName = string.Empty;
                    if (item.IsHit)
                    {
                        PlateData = new PlateWidgetData(new PlateHit(item));
                    }
                    else
                    {
                        PlateData = new PlateWidgetData(new PlateRead(item));
                    }
                    if (PlateData.ContextImage != null)
                    {
                        _lastPlateReadImageReferences.Remove(PlateData.Plate);
                        _lastPlateReadImageReferences.Add(PlateData.Plate, PlateData.ContextImage);
                        if (_lastPlateReadImageReferences.Count > 5)
                        {
                            _lastPlateReadImageReferences.Remove(_lastPlateReadImageReferences.First().Key);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Rebuilds the monitored id lists for the current entity from scratch and replaces the
        /// cancellation source. It then registers an event filter and subscribes when an entity is
        /// set, or removes the previous filter and unsubscribes when the entity is null. Header
        /// becomes the entity name, or empty.
        /// </summary>
        private async Task SetEntityAsync()
        {
            _hitSources.Clear();
            _devices.Clear();
            if (_cancellationSource != null)
            {
                _cancellationSource.Cancel();
                _cancellationSource.Dispose();
            }
            _cancellationSource = new CancellationTokenSource();
            Entity autoVuEntity = _autoVuEntity;
            if (autoVuEntity is LprUnitEntity lprUnit)
            {
                try
                {
                    // The unit id goes in before the device lookup, so if GetDevicesAsync throws,
                    // hits from the unit are still accepted; the user is only shown a refresh
                    // toast.
                    _hitSources.Add(lprUnit.Id);
                    ObservableCollection<IEntity> devices = await lprUnit.GetDevicesAsync();
                    if (devices != null)
                    {
                        foreach (IEntity device in devices)
                        {
                            _devices.Add(device.Id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace($"Unable to retrieve devices for LPR unit {lprUnit.Name} ({lprUnit.Id})", ex);
                    _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_REFRESH_PAGE"));
                }
            }
            else
            {
                autoVuEntity = _autoVuEntity;
                if (autoVuEntity is PatrollerEntity patroller)
                {
                    // Devices are collected from every LPR unit of the patroller; other unit types
                    // are skipped by OfType. The patroller id is added as a hit source only after
                    // all lookups have succeeded.
                    ObservableCollection<IEntity> source = await patroller.GetUnitsAsync();
                    if (source != null)
                    {
                        foreach (LprUnitEntity unit in source.OfType<LprUnitEntity>())
                        {
                            ObservableCollection<IEntity> unitDevices = await unit.GetDevicesAsync();
                            if (unitDevices != null)
                            {
                                foreach (IEntity device2 in unitDevices)
                                {
                                    _devices.Add(device2.Id);
                                }
                            }
                        }
                    }
                    _hitSources.Add(patroller.Id);
                }
            }
            string text = string.Empty;
            if (_autoVuEntity != null)
            {
                _autoVuEntityGuid = _autoVuEntity.Id;
                text = _autoVuEntity.Name;
                // The filter lists the entity id, every hit source and every device, which means
                // the entity id appears twice. Only LprHit and LprRead event types are requested.
                EventFilter eventFilter = new EventFilter();
                eventFilter.Entities.Add(_autoVuEntityGuid);
                _hitSources.ForEach(delegate (Guid x)
                {
                    eventFilter.Entities.Add(x);
                });
                _devices.ForEach(delegate (Guid x)
                {
                    eventFilter.Entities.Add(x);
                });
                eventFilter.EventTypes.Add("LprHit");
                eventFilter.EventTypes.Add("LprRead");
                _registeredFilter = await base.WorkspaceSecurityCenterClient.AddFilter(eventFilter);
                SubscribeSecurityCenterClient();
                Xamarin.Forms.Application.Current.Trace("Debug", $"Listening to events from LPR unit {_autoVuEntity.Name} ({_autoVuEntity.Id})", string.Empty);
            }
            else
            {
                if (_registeredFilter != Guid.Empty)
                {
                    await base.WorkspaceSecurityCenterClient.RemoveFilter(_registeredFilter);
                }
                UnsubscribeSecurityCenterClient();
                Xamarin.Forms.Application.Current.Trace("Debug", "Stopped listening to LPR unit events", string.Empty);
            }
            base.Header = text;
        }

        /// <summary>
        /// Runs for every PlateData assignment, including null from StopMonitoring. It resets the
        /// colour so a previous rule's colour never stays on a new plate.
        /// </summary>
        private void OnPlateDataChanged()
        {
            RuleColor = Color.Transparent;
            OnInvalidateLayout();
            OnRequestDrawerState(DrawerState.SlidedUp);
        }

        private bool OnCommandTappedCanExecute()
        {
            return PlateData != null;
        }

        /// <summary>
        /// Opens the plate report for the monitored entity, showing hits only when the last live
        /// event was a hit. Exceptions are caught here because an async void method cannot pass
        /// them to its caller.
        /// </summary>
        private async void OnCommandLatestEventsExecute()
        {
            try
            {
                await _navigationService.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.PlateReport.Id, new Lantedor.Mobile.AutoVu.Pages.Pages.PlateReport.Parameters
                {
                    Units = new List<Guid>
                    {
                        _autoVuEntityGuid
                    },
                    ReportType = _lastEventReportType,
                    HitsOnly = (_lastEventReportType == PlateReportType.Hit)
                });
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening plate report", ex, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        /// <summary>
        /// Opens read details when the shown data came from a read, and hit details otherwise.
        /// CanExecute guarantees PlateData is non-null when the command runs.
        /// </summary>
        private async void OnCommandTappedExecute()
        {
            try
            {
                if (PlateData.PlateRead != null)
                {
                    ReadDetails.Parameters navigationParameters = new ReadDetails.Parameters
                    {
                        Read = PlateData.PlateRead
                    };
                    await _navigationService.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.ReadDetails.Id, navigationParameters);
                }
                else
                {
                    HitDetails.Parameters hitDetailsParameters = new HitDetails.Parameters
                    {
                        Hit = PlateData.PlateHit
                    };
                    await _navigationService.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.HitDetails.Id, hitDetailsParameters);
                }
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while opening plate details", ex, this);
                _toastService.DisplayShortToast(ResourcesProvider.GetString("STR_ERROR_OPEN_PAGE"));
            }
        }

        /// <summary>
        /// Reads are accepted only from known devices, falling back to the hit sources when no
        /// devices are known, and only if they carry a context or LPR thumbnail. For example, for a
        /// unit with devices A and B, a read from A passes but a read whose source is the unit
        /// itself is dropped. For a unit without devices, the read's source must be the unit id.
        /// Hits must come from a hit source.
        /// </summary>
        private void OnEventReceived(object sender, EventReceivedArgs e)
        {
            EventBase evnt = e.Event;
            if (evnt is LprReadEvent lprReadEvent)
            {
                List<Guid> monitoredEntities = new List<Guid>(_devices);
                if (monitoredEntities.Count == 0)
                {
                    monitoredEntities = new List<Guid>(_hitSources);
                }
                if (monitoredEntities.Contains(evnt.SourceEntity) && (lprReadEvent.ContextThumbnailImage != null || lprReadEvent.LprThumbnailImage != null))
                {
                    ProcessEvent(evnt);
                }
            }
            if (evnt is LprHitEvent && _hitSources.Contains(evnt.SourceEntity))
            {
                ProcessEvent(evnt);
            }
        }

        /// <summary>
        /// Filter removal is not awaited; OnException only traces a failure, so Destroy continues
        /// to the base class either way.
        /// </summary>
        protected override void Destroy(bool destroying)
        {
            if (destroying)
            {
                UnsubscribeSecurityCenterClient();
            }
            if (destroying && _registeredFilter != Guid.Empty)
            {
                base.WorkspaceSecurityCenterClient.RemoveFilter(_registeredFilter).OnException(delegate (Exception ex)
                {
                    Xamarin.Forms.Application.Current.Trace("Error while unsusbcribing Lpr entities", ex);
                });
            }
            base.Destroy(destroying);
        }
    }
}
