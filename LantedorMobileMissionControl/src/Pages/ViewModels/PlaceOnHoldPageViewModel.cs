/*
 * Lets the user choose a hold duration as a number and a unit, converts it to seconds, and sends a
 * place-on-hold command for the incident id received on navigation. After the command is sent it
 * navigates back. Cancel navigates back without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Extensions;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.MissionControl.Models.Commands;
using Lantedor.Mobile.MissionControl.Pages.Views;
using Lantedor.Mobile.MissionControl.Services.Api;
using Lantedor.Workspace.Data;

namespace Lantedor.Mobile.MissionControl.Pages.ViewModels
{
    public sealed class PlaceOnHoldPageViewModel : PageViewModelBase
    {
        private readonly IMCIncidentApiService _incidentApiService;

        private Guid _incidentId;
        private DurationUnit _selectedTimeUnit;
        private int _value;

        public List<DurationUnit> TimeUnits { get; } = new List<DurationUnit>
        {
            DurationUnit.Minutes,
            DurationUnit.Hours,
            DurationUnit.Days
        };

        /// <summary>
        /// Enumerable.Range(1, 999) yields 999 values, 1 through 999 inclusive.
        /// </summary>
        public List<int> PossibleValues { get; } = Enumerable.Range(1, 999).ToList();

        public DurationUnit SelectedTimeUnit
        {
            get => _selectedTimeUnit;
            set => SetProperty(ref _selectedTimeUnit, value);
        }

        public int Value
        {
            get => _value;
            set => SetProperty(ref _value, value);
        }

        public ActionCommand PlaceOnHoldCommand { get; }
        public ActionCommand CancelCommand { get; }

        public PlaceOnHoldPageViewModel(INavigationService navigationService,
                                        IMCIncidentApiService incidentApiService) : base(navigationService)
        {
            _incidentApiService = incidentApiService;

            // Value starts at 0, so placing on hold stays unavailable until a positive value is
            // chosen. ObservesProperty re-checks this whenever Value changes.
            PlaceOnHoldCommand = new ActionCommand(async () => await ExecutePlaceOnHoldCommand(),
                                                   () => Value > 0)
                                                   .ObservesProperty(() => Value);

            CancelCommand = new ActionCommand(async () => await navigationService.GoBackAsync());
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Other parameter types leave the previously stored incident id unchanged.
            if (parameters is PlaceOnHoldParameters param == false)
            {
                return;
            }

            _incidentId = param.IncidentId;
        }

        private async Task ExecutePlaceOnHoldCommand()
        {
            // If the selected unit matches none of the cases below, the delay stays 0.
            int delayInSeconds = 0;

            switch (SelectedTimeUnit)
            {
                case DurationUnit.Minutes:
                    // For example, 90 minutes gives 5400 seconds.
                    delayInSeconds = (int)TimeSpan.FromMinutes(Value).TotalSeconds;
                    break;

                case DurationUnit.Hours:
                    delayInSeconds = (int)TimeSpan.FromHours(Value).TotalSeconds;
                    break;

                case DurationUnit.Days:
                    // The largest choice, 999 days, is 86,313,600 seconds, which fits in an int.
                    delayInSeconds = (int)TimeSpan.FromDays(Value).TotalSeconds;
                    break;
            }

            await _incidentApiService.SendIncidentCommand(new PlaceOnHoldCommand(_incidentId, delayInSeconds));

            // Navigation back happens only after the command send has been awaited.
            await NavigationService.GoBackAsync();
        }
    }
}
