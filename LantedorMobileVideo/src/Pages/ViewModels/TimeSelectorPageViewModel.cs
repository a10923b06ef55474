using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static Lantedor.Mobile.Core.ApplicationExtensions;

namespace Lantedor.Mobile.Video.Pages.ViewModels
{
    /// <summary>
    /// The view-model for the time selector view.
    /// </summary>
    internal class TimeSelectorPageViewModel : PageViewModelBase
    {
        private readonly INavigationService _navigationService;
        private TaskCompletionSource<DateTime?> _taskCompletionSource;

        private DateTime _maximumDate;
        private DateTime _initialDate;

        private DateTime _selectedDate;
        private TimeSpan _selectedTime;

        private string _timeFormat;

        /// <summary>
        /// Get the maximum date that can be selected on the date picker
        /// </summary>
        public DateTime MaximumDate
        {
            get => _maximumDate;
            private set => SetProperty(ref _maximumDate, value);
        }

        /// <summary>
        /// Gets the initial date
        /// </summary>
        public DateTime InitialDate
        {
            get => _initialDate;
            private set => SetProperty(ref _initialDate, value);
        }

        /// <summary>
        /// Gets or sets the selected date
        /// </summary>
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }

        /// <summary>
        /// Gets  or sets the selected time
        /// </summary>
        public TimeSpan SelectedTime
        {
            get => _selectedTime;
            set => SetProperty(ref _selectedTime, value);
        }

        /// <summary>
        /// Gets the time format (ex: 12h or 24h)
        /// </summary>
        public string TimeFormat
        {
            get => _timeFormat;
            private set => SetProperty(ref _timeFormat, value);
        }

        /// <summary>
        /// Gets the command to be invoked when the main action button is pressed
        /// </summary>
        public ICommand TimeSelectedCommand { get; }

        /// <summary>
        /// Gets the command to be invoked when the "Cancel" button is pressed
        /// </summary>
        public ICommand SelectionCanceledCommand { get; }

        public TimeSelectorPageViewModel(INavigationService navigationService, ITimeFormatService timeFormatService) : base(navigationService)
        {
            _navigationService = navigationService;

            TimeFormat = timeFormatService.GetNativeTimeFormat();
            SelectedTime = DateTime.Now.TimeOfDay;
            SelectedDate = DateTime.Now.Date;
            // There is no upper limit unless the navigation parameters supply MaximumTime.
            MaximumDate = DateTime.MaxValue;

            // Observing SelectedDate, SelectedTime and MaximumDate makes the button re-check the
            // maximum whenever either picker or the maximum changes.
            TimeSelectedCommand = new ActionCommand(OnCommandTimeSelectedExecute, OnCommandTimeSelectedCanExecute)
                .ObservesProperty(() => IsBusy)
                .ObservesProperty(() => SelectedDate)
                .ObservesProperty(() => SelectedTime)
                .ObservesProperty(() => MaximumDate);

            SelectionCanceledCommand = new ActionCommand(OnCommandCancelExecute, OnCommandCancelCanExecute)
                .ObservesProperty(() => IsBusy);
        }

        private bool OnCommandCancelCanExecute() => !IsBusy;

        public override bool OnAndroidBackButtonPressed()
        {
            // The back button cancels, so the caller gets its answer and closes the page.
            _taskCompletionSource?.TrySetResult(null);
            return true; // overide the default back navigation
        }

        /// <summary>
        /// Executes when the page is navigated to.
        /// </summary>
        /// <param name="parameters">The navigation parameters.</param>
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            if (parameters is Pages.TimeSelector.Parameters pageParameters)
            {
                _taskCompletionSource = pageParameters.TaskCompletion;

                if (pageParameters.InitialTime.HasValue)
                {
                    var initialLocalTime = ToValidLocalTime(pageParameters.InitialTime.Value);
                    // Only the date part of SelectedDate is used when the selection is rebuilt.
                    SelectedDate = initialLocalTime;
                    SelectedTime = initialLocalTime.TimeOfDay;
                }

                if (pageParameters.MaximumTime != null)
                {
                    var maximumDate = ToValidLocalTime(pageParameters.MaximumTime.Value);
                    MaximumDate = maximumDate;
                }
            }
        }

        private async void OnCommandTimeSelectedExecute()
        {
            try
            {
                // Both commands observe IsBusy, so they stay disabled until navigation finishes
                // and finally clears it.
                IsBusy = true;

                var newSelection = GetSelectedDateTime();
                var newSelectionUtc = newSelection.ToUniversalTime();

                // The caller closes the page once it has the result. TrySetResult does not throw
                // if the task is already completed.
                _taskCompletionSource.TrySetResult(newSelectionUtc);
            }
            catch (Exception ex)
            {
                Application.Current.Trace($"Exception occured while executing {nameof(TimeSelectedCommand)}", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// The comparison is strict, so selecting exactly MaximumDate is refused. The default of
        /// DateTime.MaxValue lets every selection through.
        /// </summary>
        private bool OnCommandTimeSelectedCanExecute() => !IsBusy && GetSelectedDateTime() < MaximumDate;

        private async void OnCommandCancelExecute()
        {
            try
            {
                IsBusy = true;
                _taskCompletionSource.TrySetResult(null);
            }
            catch (Exception ex)
            {
                Application.Current.Trace($"Exception occured while executing {nameof(SelectionCanceledCommand)}", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private DateTime GetSelectedDateTime()
        {
            // Seconds and smaller units are dropped, so 14:37:52 becomes 14:37:00. The result has
            // Kind Unspecified, which ToUniversalTime treats as local time.
            var newSelection = new DateTime(
                SelectedDate.Year,
                SelectedDate.Month,
                SelectedDate.Day,
                SelectedTime.Hours,
                SelectedTime.Minutes,
                0);

            return newSelection;
        }

        private DateTime ToValidLocalTime(DateTime time)
        {
            // DateTime.MinValue stands for "no value" and is replaced by the current time.
            // DateTime.Now is already local, so ToLocalTime returns it unchanged. A UTC value is
            // shifted to local time.
            var utcTime = time == DateTime.MinValue ? DateTime.Now : time;
            return utcTime.ToLocalTime();
        }
    }
}
