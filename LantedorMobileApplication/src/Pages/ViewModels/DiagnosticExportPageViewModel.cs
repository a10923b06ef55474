/*
 * Drives the diagnostic export page. It receives diagnostics, filter state and a completion source
 * through navigation, builds a DiagnosticExportModel, and lets the user pick an output format and
 * optionally attach a network test. Export turns the model into plaintext, JSON or XML and hands
 * the string back through the completion source, while cancel completes it with an empty string;
 * both then navigate back. The chosen format is read from and written to persistent settings, so
 * it carries over to the next visit. IsBusy is set around each action and gates the public
 * commands through CanExecuteCommand.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Xamarin.Forms;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Helpers;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Application.Converters;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Application.Pages;
using static Lantedor.Mobile.Application.Pages.Pages;
using Lantedor.Mobile.Core.Extensions;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class DiagnosticExportPageViewModel : PageViewModelBase
    {
        #region Fields

        /// <summary>
        /// Supplied by the caller through navigation parameters. It receives the export text, or an
        /// empty string on cancel, and the null-conditional calls make completion a no-op when no
        /// source was given.
        /// </summary>
        private TaskCompletionSource<string> _taskCompletion;
        /// <summary>
        /// Built in OnNavigatedTo. Every format and network-test action reads or changes this
        /// instance.
        /// </summary>
        private DiagnosticExportModel _diagnosticExportModel;
        /// <summary>
        /// Tracks whether network test data is currently attached, so the include command acts as a
        /// toggle.
        /// </summary>
        private bool _includeNetworkTest;
        private readonly IValueSelectionService _valueSelectionService;
        private readonly ISerializationService _serializationService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly ICachedDiagnosticService _cachedDiagnosticService;
        private ExportFormat _selectedExportFormat;
        private string _includeNetworkTestText;       
        #endregion

        #region PublicProperties

        public ICommand SelectExportFormatCommand { get; }

        public ICommand SelectIncludeNetworkTestCommand { get; }

        public ExportFormat SelectedExportFormat
        {
            get => _selectedExportFormat;
            set => SetProperty(ref _selectedExportFormat, value);
        }

        public string SelectedIncludeNetworkTestText
        {
            get => _includeNetworkTestText;
            set => SetProperty(ref _includeNetworkTestText, value);
        }

        public ICommand OnCancelCommand { get; }

        public ICommand OnExportCommand { get; }

        #endregion

        #region ICommands

        /// <summary>
        /// These private format commands are only run from OnExportCommandExecute, one for each
        /// ExportFormat case.
        /// </summary>
        private ActionCommand FormatAsPlaintextCommand { get; }

        private ActionCommand FormatAsXmlCommand { get; }

        private ActionCommand FormatAsJsonCommand { get; }

        #endregion

        #region Constructors

        public DiagnosticExportPageViewModel(
            INavigationService navigationService,
            IValueSelectionService valueSelectionService,
            ISerializationService serializationService,
            IPersistentSettingsService persistentSettingsService,
            ICachedDiagnosticService cachedDiagnosticService)
            : base(navigationService)
        {
            _valueSelectionService = valueSelectionService;
            _serializationService = serializationService;
            _persistentSettingsService = persistentSettingsService;
            _cachedDiagnosticService = cachedDiagnosticService;

            // The public commands share CanExecuteCommand, which returns false while IsBusy is
            // true. The format commands have no such guard because they are only invoked
            // internally during export.
            OnCancelCommand = new ActionCommand(OnCancelCommandExecute, CanExecuteCommand);
            OnExportCommand = new ActionCommand(OnExportCommandExecute, CanExecuteCommand);
            SelectIncludeNetworkTestCommand = new Command(IncludeNetworkTestCommandExecute, CanExecuteCommand);
            SelectExportFormatCommand = new Command(SelectExportFormatCommandExecute, CanExecuteCommand);
            FormatAsPlaintextCommand = new ActionCommand(FormatAsPlaintextCommandExecute);
            FormatAsXmlCommand = new ActionCommand(FormatAsXmlCommandExecute);
            FormatAsJsonCommand = new ActionCommand(FormatAsJsonCommandExecute);

            // Starts from the last persisted format. The initial network test state is "not
            // included", which matches a model whose NetworkTestLogs starts null.
            SelectedExportFormat = _persistentSettingsService.DiagnosticExportFormat;            
            SelectedIncludeNetworkTestText = ResourcesProvider.GetString("STR_INCLUDED_NOT");
            _includeNetworkTest = false;
        }

        #endregion

        #region Commands_Implementation

        private bool CanExecuteCommand()
        {
            return !IsBusy;
        }

        private void OnExportCommandExecute()
        {
            try
            {
                IsBusy = true;
                // Dispatches on the selected format. Any value outside the three cases throws, and
                // the catch below logs it.
                switch (SelectedExportFormat)
                {
                    case ExportFormat.Json:
                        FormatAsJsonCommand.Execute();
                        break;
                    case ExportFormat.Plaintext:
                        FormatAsPlaintextCommand.Execute();
                        break;
                    case ExportFormat.Xml:
                        FormatAsXmlCommand.Execute();
                        break;
                    default:
                        throw new InvalidOperationException($"Unhandled diagnostic export format {SelectedExportFormat}");
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while exporting diagnostics", e, this);
            }
            finally
            {
                // Runs whether export succeeded or failed: it clears busy and leaves the page
                // without awaiting the navigation.
                IsBusy = false;
                NavigationService.GoBackAsync(null, true, true).FireAndForget();
            }
        }

        private async void IncludeNetworkTestCommandExecute()
        {
            try
            {
                IsBusy = true;

                // A second press removes the attached test. Setting the logs to null makes the
                // plaintext export omit the test body, and the finally block still clears IsBusy
                // after this return.
                if (_includeNetworkTest)
                {
                    _diagnosticExportModel.NetworkTestLogs = null;
                    _diagnosticExportModel.NetworkTestDirectory = string.Empty;
                    _diagnosticExportModel.NetworkTestTimeBetweenTests = 0;
                    SelectedIncludeNetworkTestText = ResourcesProvider.GetString("STR_INCLUDED_NOT");
                    _includeNetworkTest = false;
                    return;
                }
        
                // Otherwise opens the network test page and awaits it. The Result property of the
                // returned object holds the test outcome.
                var results = (await NavigationService.NavigateAsyncWithResult<TestNetwork.Result>(TestNetwork.Id, new TestNetwork.ParametersForResult())).Result;
                // A null result leaves the test excluded and the label unchanged.
                if (results != null)
                {                   
                   // ToList copies the logs into a new list held by the model.
                   _diagnosticExportModel.NetworkTestLogs = results.NetworkTestLogs.ToList();
                   _diagnosticExportModel.NetworkTestDirectory =  results.Directory;
                   _diagnosticExportModel.NetworkTestTimeBetweenTests =  results.TimeBetweenTests;
                   SelectedIncludeNetworkTestText = ResourcesProvider.GetString("STR_INCLUDED");
                   _includeNetworkTest = true;
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while performing the network test", e, this);
            }
            finally
            {
             IsBusy = false;
            }
        }

        private async void SelectExportFormatCommandExecute()
        {
            try
            {
                IsBusy = true;
                // Shows a picker over every ExportFormat value with the current one preselected,
                // using the converter for display names.
                SelectedExportFormat = await    
                _valueSelectionService.Title(ResourcesProvider.GetString("STR_EXPORT_FORMAT"))
                    .UseDisplayNameConverter(new ExportFormatToStringConverter())
                    .SelectFromWithInitialSelection(EnumExtensions.GetValues<ExportFormat>(), SelectedExportFormat)
                    .RunWithResult<ExportFormat>();
                // Persisting here is what the constructor reads on the next visit.
                _persistentSettingsService.DiagnosticExportFormat = SelectedExportFormat;
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while exporting diagnostics", e, this);
            }
            finally
            {
                IsBusy = false;                
            }
        }

        private void OnCancelCommandExecute()
        {
            try
            {
                IsBusy = true;

                // TrySetResult only takes effect the first time, so a source that is already
                // completed keeps its earlier result.
                _taskCompletion?.TrySetResult(string.Empty);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.TraceLocal("An error has occurred while cancelling from the diagnostic export page", e, this);
            }
            finally
            {
                IsBusy = false;
                NavigationService.GoBackAsync(null, true, true).FireAndForget();
            }
        }

        private void FormatAsPlaintextCommandExecute()
        {
            // Plaintext uses the model's ToString layout rather than the serialization service.
            var serializedData = _diagnosticExportModel.ToString();
            _taskCompletion?.TrySetResult(serializedData);
        }

        private void FormatAsJsonCommandExecute()
        {
            // JSON and XML both pass the same model instance to the serialization service; only
            // the format argument differs.
            var serializedData = _serializationService.SerializeObject(_diagnosticExportModel, SerializationFormat.Json);
            _taskCompletion?.TrySetResult(serializedData);
        }

        private void FormatAsXmlCommandExecute()
        {
            var serializedData = _serializationService.SerializeObject(_diagnosticExportModel, SerializationFormat.Xml);
            _taskCompletion?.TrySetResult(serializedData);
        }

        #endregion

        #region Events_Implementation

        public override async Task OnNavigatedTo(NavigationParameters parameters)
        {
            await base.OnNavigatedTo(parameters);
            // Only the export page's own parameter type is handled. Any other parameters leave the
            // model unset.
            if (parameters is DiagnosticExport.Parameters pageParameters)
            {
                _taskCompletion = pageParameters.TaskCompletion;
                // Cached diagnostics are read once, when the page is entered, and stored in the
                // model alongside the filtered ones.
                _diagnosticExportModel = new DiagnosticExportModel(pageParameters.Diagnostics, pageParameters.FilterContext, pageParameters.TimeFilter)
                {
                    CachedDiagnostics = _cachedDiagnosticService.GetCachedDiagnostics().ToList()
                };
                // Common device info and display info both go into DeviceDiagnosticInfo, in that
                // order, while tracer info goes to its own list. Each pair becomes a
                // DiagnosticSummaryItem.
                TraceHelper.GetCommonDeviceInfo()
                    .Select(pair => new DiagnosticExportModel.DiagnosticSummaryItem(pair.Key, pair.Value))
                    .ForEach(_diagnosticExportModel.DeviceDiagnosticInfo.Add);
                TraceHelper.GetDeviceDisplayInfo()
                    .Select(pair => new DiagnosticExportModel.DiagnosticSummaryItem(pair.Key, pair.Value))
                    .ForEach(_diagnosticExportModel.DeviceDiagnosticInfo.Add);
                TraceHelper.GetAllTracerInfo()
                    .Select(pair => new DiagnosticExportModel.DiagnosticSummaryItem(pair.Key, pair.Value))
                    .ForEach(_diagnosticExportModel.TracerDiagnosticInfo.Add);
            }
        }

        #endregion
    }
}
