/*
 * Edits a temporary unlock or lock override on one door's schedule. OnNavigatedTo resets the form
 * to a locked, 5-minute default starting now and loads any existing override, converting its times
 * to local time. Save builds an override from either a relative duration starting now or the
 * chosen start and end dates, sends it in UTC and updates the door. Remove deletes the override
 * and updates the door. Each action returns to the previous page only when the update response is
 * OK, and shows a toast on error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Xamarin.Forms;

namespace Lantedor.Mobile.AccessControl.Pages.ViewModels
{
    public sealed class OverrideDoorSchedulePageViewModel : PageViewModelBase
    {
        private readonly IToastMessageService _toastService;
        private readonly IWorkspaceSecurityCenterClient _scClient;
        private DoorEntity _door;
        /// <summary>
        /// Upper bound for the date pickers; OnNavigatedTo narrows it to 1000 days from now.
        /// </summary>
        private DateTime _maximumDate = DateTime.MaxValue;
        private bool _canRemoveOverride;
        private List<DurationUnit> _durationUnits;
        private List<int> _durationValues;
        private DateTime _endDate;
        private bool _isLocked;
        private bool _isStartingNow;
        private DurationUnit _selectedDurationUnit;
        private int _selectedDurationValue;
        private DateTime _minimumDate;
        private DateTime _startDate;

        public bool CanRemoveOverride
        {
            get => _canRemoveOverride;
            set => SetProperty(ref _canRemoveOverride, value);
        }

        public List<DurationUnit> DurationUnits
        {
            get => _durationUnits;
            set => SetProperty(ref _durationUnits, value);
        }

        public List<int> DurationValues
        {
            get => _durationValues;
            set => SetProperty(ref _durationValues, value);
        }

        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        public bool IsLocked
        {
            get => _isLocked;
            set => SetProperty(ref _isLocked, value);
        }

        public bool IsStartingNow
        {
            get => _isStartingNow;
            set => SetProperty(ref _isStartingNow, value);
        }

        public DateTime MaximumDate
        {
            get => _maximumDate;
            set => SetProperty(ref _maximumDate, value);
        }

        public DurationUnit SelectedDurationUnit
        {
            get => _selectedDurationUnit;
            set => SetProperty(ref _selectedDurationUnit, value);
        }

        public int SelectedDurationValue
        {
            get => _selectedDurationValue;
            set => SetProperty(ref _selectedDurationValue, value);
        }

        public DateTime MinimumDate
        {
            get => _minimumDate;
            set => SetProperty(ref _minimumDate, value);
        }

        /// <summary>
        /// Every assignment, even an unchanged value, runs OnStartDateChanged after the field is
        /// stored, so EndDate is checked against the new start.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                SetProperty(ref _startDate, value);
                OnStartDateChanged();
            }
        }

        public ActionCommand RemoveOverrideCommand { get; }
        public ActionCommand SetLockedStateCommand { get; }
        public ActionCommand SetUnlockedStateCommand { get; }
        public ActionCommand StartingNowCommand { get; }
        public ActionCommand SpecificDurationCommand { get; }
        public ActionCommand SaveCommand { get; }

        public OverrideDoorSchedulePageViewModel(INavigationService navigationService, IToastMessageService toastService, IWorkspaceSecurityCenterClient scClient) : base(navigationService)
        {
            _scClient = scClient;
            _toastService = toastService;

            // Offers durations from 1 to 99; the unit list holds every DurationUnit value.
            DurationValues = Enumerable.Range(1, 99).ToList();
            DurationUnits = new List<DurationUnit>((DurationUnit[])Enum.GetValues(typeof(DurationUnit)));

            SelectedDurationValue = DurationValues.First();
            SelectedDurationUnit = DurationUnit.Minutes;

            SetLockedStateCommand = new ActionCommand(ExecuteSetLockedStateCommand);
            SetUnlockedStateCommand = new ActionCommand(ExecuteSetUnlockedStateCommand);
            StartingNowCommand = new ActionCommand(ExecuteStartingNowCommand);
            SpecificDurationCommand = new ActionCommand(ExecuteSpecificDurationCommand);
            SaveCommand = new ActionCommand(ExecuteSaveCommand);
            RemoveOverrideCommand = new ActionCommand(ExecuteRemoveOverrideCommand);
        }

        /// <summary>
        /// Keeps EndDate from falling before StartDate. For example, a start of 10:00 with an end
        /// of 09:50 moves the end to 10:05. An end equal to the start is left as is.
        /// </summary>
        private void OnStartDateChanged()
        {
            if (EndDate < StartDate)
            {
                EndDate = StartDate.AddMinutes(5);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            try
            {
                await base.OnNavigatedTo(parameters);

                if (parameters is Pages.OverrideDoorSchedule.Parameters pageParameters)
                {
                    _door = pageParameters.Door;
                    IsLocked = true;
                    IsStartingNow = false;
                    // Assigning StartDate here may bump EndDate through OnStartDateChanged, but
                    // the assignment below sets EndDate to start plus 5 minutes in any case.
                    StartDate = DateTime.Now;
                    MinimumDate = DateTime.Now;
                    SelectedDurationUnit = DurationUnit.Minutes;
                    SelectedDurationValue = 5;
                    EndDate = StartDate + TimeSpan.FromMinutes(5);
                    MaximumDate = DateTime.Now + TimeSpan.FromDays(1000);

                    // A failure to read the existing override is traced and treated as no
                    // override, so the page still opens with the defaults.
                    IAutoUnlockOverride unlock = null;
                    if (_door != null)
                    {
                        try
                        {
                            unlock = await _door.GetAutoUnlockOverrideAsync();
                        }
                        catch (Exception ex)
                        {
                            Application.Current.Trace($"Unable to retrieve AutoUnlockOverride for door {_door.Name} ({_door.Id})", ex);
                        }
                    }

                    // The remove option is offered only when an override was read back.
                    CanRemoveOverride = unlock != null;

                    if (unlock != null)
                    {
                        // Applied on the main thread. EndDate is set before StartDate so that the
                        // StartDate setter compares against the loaded end. If the stored end is
                        // before the start, it is replaced with start plus 5 minutes.
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                IsLocked = !unlock.IsUnlocking;
                                var end = unlock.End;
                                EndDate = end.ToLocalTime();
                                var start = unlock.Start;
                                // MinimumDate is set to the override's start, so the picker cannot
                                // go earlier than the existing override.
                                MinimumDate = start.ToLocalTime();
                                StartDate = start.ToLocalTime();
                            }
                        );
                    }
                }
            }
            catch (Exception e)
            {
                Application.Current.Trace("An error has occurred while navigating to override door schedule", e);
            }
        }

        private void ExecuteSpecificDurationCommand()
        {
            IsStartingNow = false;
        }

        private void ExecuteStartingNowCommand()
        {
            IsStartingNow = true;
        }

        private void ExecuteSetUnlockedStateCommand()
        {
            IsLocked = false;
        }

        private void ExecuteSetLockedStateCommand()
        {
            IsLocked = true;
        }

        private async void ExecuteSaveCommand()
        {
            try
            {
                // The stored flag is the inverse of IsLocked: a locked selection saves IsUnlocking
                // as false.
                var isUnlocked = !IsLocked;

                DateTime startTime;
                DateTime endTime;
                // In starting-now mode the picked dates are ignored. For example, 2 hours selected
                // at 14:00 gives a window from 14:00 to 16:00.
                if (IsStartingNow)
                {
                    startTime = DateTime.Now;
                    endTime = startTime + GetRelativeDuration();
                }
                else
                {
                    startTime = StartDate;
                    endTime = EndDate;
                }


                // Local times are converted to UTC here, mirroring the ToLocalTime conversion used
                // when loading.
                DoorEntity.AutoUnlockOverride unlock = new DoorEntity.AutoUnlockOverride
                {
                    IsUnlocking = isUnlocked,
                    Start = startTime.ToUniversalTime(),
                    End = endTime.ToUniversalTime()
                };

                var overwrite = await _door.GetAutoUnlockOverrideAsync();
                overwrite = unlock;

                // Servers below version 5.10 take the override through SetAutoUnlockOverrideAsync;
                // later versions take it through AddAutoUnlockOverrideAsync.
                if (_scClient.SecurityCenterVersion < new Version(5, 10))
                {
                    await _door.SetAutoUnlockOverrideAsync(overwrite);
                }
                else
                {
                    await _door.AddAutoUnlockOverrideAsync(overwrite);
                }

                // The door changes are sent with UpdateAsync. The page goes back only on an OK
                // status, and the trace below runs whether or not the status was OK.
                var response = await _scClient.UpdateAsync(_door);
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                    await NavigationService.GoBackAsync();

                string state = isUnlocked ? "Unlocked" : "Locked";
                Application.Current.Trace("Information", "Set door unlock override schedule",
                    $"Door {_door.Name} ({_door.Id}) set to {state} from {startTime} to {endTime}");
            }
            catch (Exception e)
            {
                Application.Current.Trace("Information", $"Error while saving schedule on door {_door?.Name} ({_door?.Id})", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
            }
        }

        /// <summary>
        /// Converts the selected value and unit to a span; for example, 3 Hours gives 3 hours. Any
        /// other unit gives zero, so the end equals the start.
        /// </summary>
        private TimeSpan GetRelativeDuration()
        {
            switch (SelectedDurationUnit)
            {
                case DurationUnit.Hours:
                    return TimeSpan.FromHours(SelectedDurationValue);
                case DurationUnit.Minutes:
                    return TimeSpan.FromMinutes(SelectedDurationValue);
                default:
                    return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Deletes the override locally and then sends the door with UpdateAsync. Errors are traced
        /// and shown as a toast, and the page stays open.
        /// </summary>
        private async void ExecuteRemoveOverrideCommand()
        {
            try
            {
                await _door.DeleteAutoUnlockOverrideAsync();

                var response = await _scClient.UpdateAsync(_door);
                if (response.StatusCode == HttpStatusCode.OK)
                    await NavigationService.GoBackAsync();

            }
            catch (Exception e)
            {
                Application.Current.Trace("Information", $"Error while removing schedule on door {_door?.Name} ({_door?.Id})", e, this);
                _toastService.DisplayLongToast(ResourcesProvider.GetString("STR_ERROR_APPLY_CHANGES"));
            }
        }
    }
}
