/*
 * Backs a page for choosing a time filter, either a preset time range or a duration made of a
 * value and a unit. Every bindable property reads and writes a private working TimeFilter, and
 * that filter's PropertyChanged events are re-raised so bindings refresh. The filter is seeded
 * from the navigation parameters in InitializeAsync, edited through bindings and commands, and
 * read back through Result. The change handler is attached on initialization and on back
 * navigation, and detached on leaving the page and on Destroy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Converter;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Converters;
using static Lantedor.Mobile.Windows.Controls.Pages.Pages.TimeFilterSelection;
using Lantedor.Resources;
using Lantedor.Workspace.Data;

namespace Lantedor.Mobile.Windows.Controls.Controls.ViewModels
{
    public class TimeFilterSelectionViewModel : ViewModelBase
    {
        private readonly IValueSelectionService _valueSelectionService;

        TimeFilter _timeFilter = new TimeFilter();
        private IList<TimeRange> _availableTimeRanges;

        public List<DurationUnit> DurationUnits { get; } = new List<DurationUnit>(Enum.GetValues(typeof(DurationUnit)) as DurationUnit[]);
        /// <summary>
        /// Range(1, 999) yields 999 choices, from 1 through 999.
        /// </summary>
        public List<int> DurationValues { get; } = Enumerable.Range(1, 999).ToList();

        /// <summary>
        /// Each read builds a new TimeFilter from the working one, so the caller gets a separate
        /// instance rather than the one the bindings keep editing.
        /// </summary>
        public TimeFilter Result => new TimeFilter(_timeFilter);

        public int SelectedDurationValue
        {
            get => _timeFilter.SelectedDurationValue;
            set => _timeFilter.SelectedDurationValue = value;
        }

        public TimeRange SelectedTimeRange
        {
            get => _timeFilter.SelectedTimeRange;
            set => _timeFilter.SelectedTimeRange = value;
        }

        public DurationUnit SelectedDurationUnit
        {
            get => _timeFilter.SelectedDurationUnit;
            set => _timeFilter.SelectedDurationUnit = value;
        }

        public bool IsTimeRange
        {
            get => _timeFilter.IsTimeRange;
            set => _timeFilter.IsTimeRange = value;
        }

        public DateTime CustomEndDate
        {
            get => _timeFilter.CustomEndDate;
            set => _timeFilter.CustomEndDate = value;
        }

        public DateTime CustomStartDate
        {
            get => _timeFilter.CustomStartDate;
            set => _timeFilter.CustomStartDate = value;
        }

        public DateTime MinimumDate
        {
            get => _timeFilter.MinimumDate;
            set => _timeFilter.MinimumDate = value;
        }

        public DateTime MaximumDate
        {
            get => _timeFilter.MaximumDate;
            set => _timeFilter.MaximumDate = value;
        }

        public ActionCommand TimeRangeCommand { get; }
        public ActionCommand SpecificDurationCommand { get; }
        public ActionCommand SelectTimeRangeCommand { get; }

        public TimeFilterSelectionViewModel(IValueSelectionService valueSelectionService)
        {
            _valueSelectionService = valueSelectionService;
            TimeRangeCommand = new ActionCommand(ExecuteTimeRangeCommand);
            SpecificDurationCommand = new ActionCommand(ExecuteSpecificDurationCommand);
            SelectTimeRangeCommand = new ActionCommand(ExecuteSelectTimeRangeCommand);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);
            _timeFilter.PropertyChanged += OnTimeFilterPropertyChanged;
            // Only parameters implementing ITimeFilterSelectionPage seed the filter; any other
            // parameters leave its defaults. ToList copies the ranges so later changes to the
            // source sequence do not alter the offered choices.
            if (parameters is ITimeFilterSelectionPage typesPageParameters)
            {
                _timeFilter.Copy(typesPageParameters.TimeFilterInitialValue);
                _availableTimeRanges = typesPageParameters.TimeFilterAvailableTimeRanges.ToList();
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // The handler is re-added only when returning by back navigation, because
            // OnNavigatedFrom removed it on leaving. This avoids attaching it a second time next
            // to the one from InitializeAsync.
            if (parameters.IsNavigatingBack)
            {
                _timeFilter.PropertyChanged += OnTimeFilterPropertyChanged;
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);
            _timeFilter.PropertyChanged -= OnTimeFilterPropertyChanged;
        }

        public void ResetToDefaultValues()
        {
            // Overwrites the values in place with those of a fresh TimeFilter, keeping the same
            // instance so the PropertyChanged subscription stays attached.
            _timeFilter.Copy(new TimeFilter());
        }

        protected override void Destroy(bool destroying)
        {
            base.Destroy(destroying);
            if (destroying)
            {
                _timeFilter.PropertyChanged -= OnTimeFilterPropertyChanged;
            }
        }

        private void OnTimeFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passing the name through unchanged works because each forwarding property has the
            // same name as the TimeFilter property it wraps.
            RaisePropertyChanged(e.PropertyName);
        }

        private async void ExecuteSelectTimeRangeCommand()
        {
            // IsBusy stops a second tap from opening another picker while one is pending. It is
            // cleared after the try/catch, so both the success and the error path reset it.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Shows a titled picker over the stored ranges, labels each one with
                // TimeRangeToStringConverter, preselects the current range and stores the chosen
                // TimeRange.
                SelectedTimeRange = await _valueSelectionService
                    .Title(ResourcesProvider.GetString("STR_DURATION"))
                    .UseDisplayNameConverter(new TimeRangeToStringConverter())
                    .SelectFromWithInitialSelection(_availableTimeRanges, SelectedTimeRange)
                    .RunWithResult<TimeRange>();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while changing distance unit", e, this);
            }

            IsBusy = false;
        }

        private void ExecuteSpecificDurationCommand()
        {
            // Switches the filter to duration mode; TimeRangeCommand sets the same flag back to
            // true for range mode.
            IsTimeRange = false;
        }

        private void ExecuteTimeRangeCommand()
        {
            IsTimeRange = true;
        }
    }
}
