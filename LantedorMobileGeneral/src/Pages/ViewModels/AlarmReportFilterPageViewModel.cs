/*
 * Lets the user edit an alarm report filter and hands the result back to the calling page through
 * a TaskCompletionSource. InitializeAsync reads the completion source, the alarms that may be
 * chosen and the starting filter from the navigation parameters, then copies the starting filter
 * into a working copy. Changes on the working copy are relayed as property changes of this view
 * model, and a change of its alarm list also refreshes the summary text. Cancel completes the task
 * with the starting filter and Done with the working copy, and both then navigate back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.General.Data;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Windows.Controls.Data;
using Xamarin.Forms;

namespace Lantedor.Mobile.General.Pages.ViewModels
{
    public sealed class AlarmReportFilterPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Working copy that the page edits; it stays the same object throughout, since reset and
        /// initialization copy values into it rather than replace it, so the event subscription
        /// stays valid.
        /// </summary>
        private readonly AlarmsReportFilter _alarmsReportFilter = new AlarmsReportFilter();
        /// <summary>
        /// Alarm ids offered on the selection page; the page parameters replace this empty default.
        /// </summary>
        private List<Guid> _availableAlarms = new List<Guid>();
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;

        /// <summary>
        /// Passes straight through to the working filter; the view learns of changes from the
        /// filter's PropertyChanged relay, not from this setter.
        /// </summary>
        public bool ShowActiveOnly
        {
            get => _alarmsReportFilter.ShowActiveOnly;
            set => _alarmsReportFilter.ShowActiveOnly = value;
        }

        private string _selectedAlarmsText;
        public string SelectedAlarmsText
        {
            get => _selectedAlarmsText;
            set => SetProperty(ref _selectedAlarmsText, value);
        }

        public ActionCommand CancelCommand { get; }
        public ActionCommand DoneCommand { get; }
        public ActionCommand ResetDefaultCommand { get; }
        public ActionCommand SelectAlarmsCommand { get; }

        /// <summary>
        /// Kept apart from the working copy so Cancel can return it unchanged; it is null when no
        /// starting filter was given, and Cancel then completes with null.
        /// </summary>
        private AlarmsReportFilter _initialAlarmsReportFilter;
        private TaskCompletionSource<AlarmsReportFilter> _taskCompletion;

        public AlarmReportFilterPageViewModel(
            INavigationService navigationService,
            IWorkspaceSecurityCenterClient workspaceSecurityCenterClient) : base(navigationService)
        {
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;

            CancelCommand = new ActionCommand(OnCancelCommandExecute);
            DoneCommand = new ActionCommand(OnDoneCommandExecute);
            ResetDefaultCommand = new ActionCommand(OnResetDefaultCommandExecute);
            SelectAlarmsCommand = new ActionCommand(OnSelectAlarmsCommandExecute);
        }

        public override async Task InitializeAsync(NavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Subscribed before the Copy below, so any change events the copy raises are relayed
            // to the view.
            _alarmsReportFilter.PropertyChanged += OnAlarmsFilterPropertyChanged;

            // If the parameters are of another type, the fields keep their defaults: an empty
            // alarm list and no completion source or starting filter.
            if ((object)parameters is Pages.AlarmReportFilter.Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                _availableAlarms = pageParameters.AvailableAlarms;
                _initialAlarmsReportFilter = pageParameters.InitialFilter;
            }

            if (_initialAlarmsReportFilter != null)
            {
                _alarmsReportFilter.Copy(_initialAlarmsReportFilter);
            }
        }

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Only on coming back, for example from the alarm selection page, because
            // OnNavigatedFrom removed the handler; on first arrival InitializeAsync has already
            // subscribed, and adding it again would relay each event twice.
            if (parameters.IsNavigatingBack)
            {
                _alarmsReportFilter.PropertyChanged += OnAlarmsFilterPropertyChanged;
            }
        }

        public override async Task OnNavigatedFrom(NavigationParameters parameters)
        {
            await base.OnNavigatedFrom(parameters);

            _alarmsReportFilter.PropertyChanged -= OnAlarmsFilterPropertyChanged;
        }

        private void OnAlarmsFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(AlarmsReportFilter.Alarms):
                    // Not awaited, so the event handler returns at once; a failure is traced
                    // instead of being thrown into the filter's event.
                    UpdateAlarmText().OnException(exception =>
                        Application.Current.Trace("Error while updating alarm text", exception, null, nameof(OnAlarmsFilterPropertyChanged)))
                        .FireAndForget();
                    break;
            }

            // Every property name is relayed as is, so view bindings to same-named properties,
            // such as ShowActiveOnly, refresh.
            RaisePropertyChanged(e.PropertyName);
        }

        private void OnCancelCommandExecute()
        {
            // TrySetResult does nothing if the task is already complete, so a second tap does not
            // throw.
            _taskCompletion?.TrySetResult(_initialAlarmsReportFilter);
            NavigationService.GoBackAsync().FireAndForget();
        }

        private void OnDoneCommandExecute()
        {
            _taskCompletion?.TrySetResult(_alarmsReportFilter);
            NavigationService.GoBackAsync().FireAndForget();
        }

        private void OnResetDefaultCommandExecute()
        {
            // Resets values in place by copying from a default filter, keeping the same object and
            // its subscription.
            _alarmsReportFilter.Copy(new AlarmsReportFilter());
        }

        private async void OnSelectAlarmsCommandExecute()
        {
            var parameters = new Interfaces.Pages.EntitySelection.Parameters
            {
                ElementSelectionHandler = new EntitiesSelectionPageDelegate(
                    _availableAlarms,
                    _alarmsReportFilter.Alarms.OfType<object>().ToList(),
                    new List<System.Type> { typeof(AlarmEntity) })
                { PagingEnabled = true },
            };

            // A null result leaves the filter unchanged; items that are not an Entity are dropped.
            var alarms = (await NavigationService.NavigateAsyncWithResult<List<object>>(Interfaces.Pages.EntitySelection.Id, parameters))
                         .Result?.OfType<Entity>().ToList();

            if (alarms != null)
            {
                // Only the ids are stored; the display text is built from them separately.
                _alarmsReportFilter.Alarms = alarms.Select(alarm => alarm.Id).ToList();
            }
        }

        private async Task UpdateAlarmText()
        {
            if (!_alarmsReportFilter.HasAlarms)
            {
                SelectedAlarmsText = ResourcesProvider.GetString("STR_ANY");
                return;
            }

            // For example, three alarms give the STR_X_SELECTED text formatted with 3, while
            // exactly one alarm shows that alarm's name.
            var alarmCount = _alarmsReportFilter.AlarmCount;
            if (alarmCount == 1)
            {
                try
                {
                    var alarmId = _alarmsReportFilter.Alarms.First();
                    var alarmEntity = await _workspaceSecurityCenterClient.GetEntityAsync<Entity>(alarmId);
                    if (alarmEntity != null)
                    {
                        SelectedAlarmsText = alarmEntity.Name;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Application.Current.Trace("Warning", "Unable to fetch alarm name in filter", ex, null, nameof(UpdateAlarmText));
                }

                // Reached when the single alarm could not be loaded, either null or an exception;
                // the selection is cleared and the text falls back to STR_ANY.
                _alarmsReportFilter.ClearAlarms();
                SelectedAlarmsText = ResourcesProvider.GetString("STR_ANY");
            }
            else
            {
                SelectedAlarmsText = string.Format(ResourcesProvider.GetString("STR_X_SELECTED"), alarmCount);
            }
        }
    }
}
