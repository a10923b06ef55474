/*
 * Edits a working copy of the diagnostics filter and hands the result back to whichever page
 * opened it. On navigation in, the caller's previous filter context is copied into the working
 * context, and option lists for log severities, tracer ids and display order are built from it.
 * Each select command opens a value-selection page and writes the choices back into the working
 * context, then refreshes the summary text shown for that option. Apply completes the caller's
 * TaskCompletionSource with the working context and the time filter result. Cancel completes it
 * with null, and both then pop the modal page, while Reset restores defaults and rebuilds the
 * options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Core.Extensions;
using Lantedor.Mobile.Core.Navigation;
using System.ComponentModel;
using System.Windows.Input;
using Lantedor.Resources;
using Xamarin.Forms;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Windows.Controls.Controls.ViewModels;
using static Lantedor.Mobile.Application.Pages.Pages;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class DiagnosticsFilterPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Comes from DiagnosticsFilter.Parameters in OnNavigatedTo and stays null until then, in
        /// which case Apply and Cancel only navigate back; TrySetResult ignores any completion
        /// after the first.
        /// </summary>
        TaskCompletionSource<DiagnosticsFilter.Result> _taskCompletion;
        /// <summary>
        /// The working context edited by this page; OnNavigatedTo fills it by copying the caller's
        /// context into it, and its PropertyChanged events are forwarded as this view model's own.
        /// </summary>
        DiagnosticFilterContext _newFilterContext;
        /// <summary>
        /// These three lists are passed to the value-selection page and are cleared and rebuilt by
        /// PopulateFilterOptionsFrom.
        /// </summary>
        List<IValueSelection> _availableTracerId;
        List<IValueSelection> _availableLogSeverity;
        List<IValueSelection> _availableDisplayOrder;
        string _selectedLogSeverityText;
        string _selectedTracerIdText;
        string _selectedDisplayOrderText;

        #endregion

        #region Commands

        public ICommand OnCancelCommand { get;}

        public ICommand OnApplyCommand { get; }

        public ICommand OnResetToDefault { get; }

        public ICommand SelectLogSeverityCommand { get; }

        public ICommand SelectTracerIdCommand { get; }

        public ICommand SelectDisplayOrderCommand { get; }
        /// <summary>
        /// Not assigned here; Apply reads its Result and Reset calls its ResetToDefaultValues, so
        /// it must be set before either command runs.
        /// </summary>
        public TimeFilterSelectionViewModel TimeFilterSelection { get; set; }
        #endregion

        #region Properties
        public string SelectedLogSeverityText
        {
            get => _selectedLogSeverityText;
            set => SetProperty(ref _selectedLogSeverityText, value);
        }

        public string SelectedTracerIdText
        {
            get => _selectedTracerIdText;
            set => SetProperty(ref _selectedTracerIdText, value);
        }

        public string SelectedDisplayOrderText
        {
            get => _selectedDisplayOrderText;
            set => SetProperty(ref _selectedDisplayOrderText, value);
        }

        /// <summary>
        /// Passes straight through to the working context and raises nothing itself; any change
        /// notification comes from the context's event, forwarded by
        /// NewFilterContext_PropertyChanged.
        /// </summary>
        public string Message
        {
            get => _newFilterContext.Message;
            set => _newFilterContext.Message = value;
        }

        #endregion

        #region Constructors

        public DiagnosticsFilterPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _newFilterContext = new DiagnosticFilterContext();
            _newFilterContext.PropertyChanged += NewFilterContext_PropertyChanged;

            // Apply, Cancel and Reset share one guard and are disabled while IsBusy is true; the
            // three select commands below are plain Commands with no guard.
            OnCancelCommand = new ActionCommand(OnCancelCommandExecute, CommandCanExecute);
            OnApplyCommand = new ActionCommand(OnApplyCommandExecute, CommandCanExecute);
            OnResetToDefault = new ActionCommand(OnResetToDefaultExecute, CommandCanExecute);

            SelectLogSeverityCommand = new Command(SelectLogSeverityCommandExecute);
            _availableLogSeverity = new List<IValueSelection>();
            
            SelectTracerIdCommand = new Command(SelectTracerIdCommandExecute);
            _availableTracerId = new List<IValueSelection>();

            SelectDisplayOrderCommand = new Command(SelectDisplayOrderCommandExecute);
            _availableDisplayOrder = new List<IValueSelection>();
        }
        #endregion

        #region Command Implementation

        /// <summary>
        /// The defaults differ: severities start checked, tracer ids and display orders unchecked.
        /// PopulateFilterOptionsFrom always passes the flag explicitly, so these defaults apply
        /// only to calls that omit it.
        /// </summary>
        void AddAvailableLogSeverity(string displayName, bool isChecked = true)
        {
            _availableLogSeverity.Add(new ValueSelectionItem(displayName, isChecked));
        }

        void AddAvailableTracerId(string displayName, bool isChecked = false)
        {
            _availableTracerId.Add(new ValueSelectionItem(displayName, isChecked));
        }

        void AddAvailableDisplayOrder(string value, bool isChecked = false)
        {
            _availableDisplayOrder.Add(new ValueSelectionItem(value, isChecked));
        }

        private void NewFilterContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises under the same name, so a binding to a same-named property here, such as
            // Message, refreshes when the context changes.
            RaisePropertyChanged(e.PropertyName);
        }
        void OnApplyCommandExecute()
        {
            try
            {
                IsBusy = true;
                // The result carries the working context object itself together with the time
                // filter's result; in DiagnosticsPageViewModel, FilterCommandExecute copies them
                // into its own filter state.
                _taskCompletion?.TrySetResult(new DiagnosticsFilter.Result(_newFilterContext, TimeFilterSelection.Result));
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred when applying new diagnostic filter context", e, this, nameof(OnApplyCommandExecute));
            }
            finally
            {
                IsBusy = false;
                // Sits in finally, so the modal page is popped even if completing the task threw;
                // FireAndForget lets the command return without awaiting the navigation.
                base.NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
            }

        }

        void OnCancelCommandExecute()
        {
            try
            {
                IsBusy = true;
                // A null result means cancel; DiagnosticsPageViewModel leaves its filter unchanged
                // when it receives null.
                _taskCompletion?.TrySetResult(null);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while cancelling from the diagnostic fitler page", e, this, nameof(OnCancelCommandExecute));
            }
            finally
            {
                IsBusy = false;
                base.NavigationService.GoBackAsync(null, useModalNavigation: true).FireAndForget();
            }
        }

        void OnResetToDefaultExecute()
        {
            try
            {
                IsBusy = true;
                // The context must be reset before the options are rebuilt from it, or the lists
                // and summary texts would still show the old values; the page stays open
                // afterwards.
                _newFilterContext.ResetToDefaultValues();
                PopulateFilterOptionsFrom(_newFilterContext);
                TimeFilterSelection.ResetToDefaultValues();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("Unable to reset diagnostic filter to default", e, this, nameof(OnResetToDefaultExecute));
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the summary text. With {Error: true, Warning: true} it returns STR_ALL, with
        /// {Error: true, Warning: false} it returns "Error", and with all false it returns
        /// STR_NONE. An empty collection gives 0 == 0 on the first check, so it also returns
        /// STR_ALL.
        /// </summary>
        private string ApplyNaming(IEnumerable<KeyValuePair<string, bool>> collection)
        {                
            var selectedEntries = collection.Where(entry => entry.Value);
            if (selectedEntries.Count() == collection.Count())
            {
                return ResourcesProvider.GetString("STR_ALL");
            }

            if (selectedEntries.Count() == 0)
            {
                return ResourcesProvider.GetString("STR_NONE");
            }
            return string.Join(", ", selectedEntries.Select(option => option.Key));
        }

        async void SelectTracerIdCommandExecute(object obj)
        {
            // A null result leaves both the context and the summary text unchanged.
            var selection = await GetValueSelectionResults(_availableTracerId);
            if (selection != null)
            {
                foreach (var entry in selection)
                {
                    // Every returned entry is written back, whether checked or unchecked, so
                    // deselecting an option also reaches the context.
                    _newFilterContext.SetTracerIdEnabled(entry.DisplayName, entry.IsSelected);
                }
                // The summary is recomputed from the context rather than from the selection, so it
                // reflects the context's full set of tracer ids.
                SelectedTracerIdText = ApplyNaming(_newFilterContext.GetAllTracerId());
            }
        }

        async void SelectLogSeverityCommandExecute(object obj)
        {
            var selection = await GetValueSelectionResults(_availableLogSeverity);
            if (selection != null)
            {
                foreach (var entry in selection)
                {
                    _newFilterContext.SetLogSeverityEnabled(entry.DisplayName, entry.IsSelected);
                }
                SelectedLogSeverityText = ApplyNaming(_newFilterContext.GetAllLogSeverity());
            }
        }

        async void SelectDisplayOrderCommandExecute(object obj)
        {
            // Single-selection mode, because only one display order can be active.
            var selection = await GetValueSelectionResults(_availableDisplayOrder, false);

            if (selection != null)
            {
                // The order is encoded only in the option text, so the chosen item's localized
                // name is compared with the top-to-bottom string to derive the flag.
                var selected = selection.Where(option => option.IsSelected).First();
                _newFilterContext.DisplayTopToBottom = selected.DisplayName == DisplayOrderToString(true);
                SelectedDisplayOrderText = selected.DisplayName;
            }
        }

        private string DisplayOrderToString(bool value)
        {
            return value ? ResourcesProvider.GetString("STR_DISPLAY_ORDER_TOP_TO_BOTTOM") : ResourcesProvider.GetString("STR_DISPLAY_ORDER_BOTTOM_TO_TOP");
        }

        /// <summary>
        /// Wraps the options in ValueSelection parameters, awaits the page's navigation result and
        /// unwraps its Result, which callers treat as null when nothing was chosen.
        /// </summary>
        private async Task<IList<IValueSelection>> GetValueSelectionResults(IList<IValueSelection> options, bool multiSelection = true)
        {
            var parameters = new Lantedor.Mobile.Interfaces.Pages.ValueSelection.Parameters(options) { MultiSelection = multiSelection };
            return (await base.NavigationService.NavigateAsyncWithResult<IList<IValueSelection>>(Lantedor.Mobile.Interfaces.Pages.ValueSelection.Id, parameters)).Result;
        }

        bool CommandCanExecute() => !IsBusy;

        #endregion

        #region Overriden Methods
        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);

            // Only DiagnosticsFilter.Parameters are handled; any other parameters leave the state
            // as the constructor set it.
            if (parameters is DiagnosticsFilter.Parameters pageParamters)
            {
                _taskCompletion = pageParamters.TaskCompletion;
                _newFilterContext.Copy(pageParamters.PreviousFilterContext);
                PopulateFilterOptionsFrom(_newFilterContext);
            }
        }

        /// <summary>
        /// Clearing first matters because both OnNavigatedTo and Reset call this, and the lists
        /// would otherwise accumulate duplicates. Display order always gets two entries, with
        /// exactly one checked; for example, DisplayTopToBottom = true checks top-to-bottom,
        /// unchecks bottom-to-top and sets the text to the top-to-bottom string.
        /// </summary>
        private void PopulateFilterOptionsFrom(DiagnosticFilterContext context)
        {
            _availableDisplayOrder.Clear();
            _availableLogSeverity.Clear();
            _availableTracerId.Clear();

            foreach (var logSeverity in context.GetAllLogSeverity())
            {
                AddAvailableLogSeverity(logSeverity.Key, logSeverity.Value);
            }

            foreach (var tracerId in context.GetAllTracerId())
            {
                AddAvailableTracerId(tracerId.Key, tracerId.Value);
            }

            AddAvailableDisplayOrder(DisplayOrderToString(true), context.DisplayTopToBottom);
            AddAvailableDisplayOrder(DisplayOrderToString(false), !context.DisplayTopToBottom);

            SelectedDisplayOrderText = DisplayOrderToString(context.DisplayTopToBottom);
            SelectedLogSeverityText = ApplyNaming(context.GetAllLogSeverity());
            SelectedTracerIdText = ApplyNaming(context.GetAllTracerId());
        }
        #endregion
    }
}
