/*
 * Drives the send-feedback page. The body starts as resource placeholder text, the first focus of
 * the editor clears it, and only after that can the submit command run. Submitting can build a
 * device report file, then passes the subject, body and file to the email service and shows a
 * toast when the service reports success. Email errors arrive through the service's EmailError
 * event, which is subscribed only between OnNavigatedTo and OnNavigatedFrom.
 */
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Mobile.Core.Helpers;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Resources;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Workspace.SecurityCenterClient;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.ViewModels
{
    public class SendFeedbackPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Set from the navigation parameters in OnNavigatedTo, and stays false when other
        /// parameter types are passed.
        /// </summary>
        public bool ShowCancelButton
        {
            get => _showCancelButton;
            set => SetProperty(ref _showCancelButton, value);
        }
        public string Subject
        {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }
        public string FeedbackText
        {
            get => _feedbackText;
            set => SetProperty(ref _feedbackText, value);
        }
        public ActionCommand CancelCommand { get; set; }
        public ActionCommand SubmitCommand { get; set; }
        public ActionCommand<Editor> OnFocusedCommand { get; set; }

        private readonly INavigationService _navigationService;
        private readonly IToastMessageService _toastMessageService;
        private readonly IEmailService _emailService;
        private readonly IPersistentSettingsService _persistentSettingsService;
        private readonly IWorkspaceSecurityCenterClient _workspaceSecurityCenterClient;
        private bool _showCancelButton = false;
        /// <summary>
        /// Stays true until the editor is first focused; while it is true, the body holds
        /// placeholder text and submit is disabled.
        /// </summary>
        private bool _firstTimeFocusingBody = true;
        private string _subject;
        /// <summary>
        /// Starts as the description resource text, which stands in the editor until the first
        /// focus clears it.
        /// </summary>
        private string _feedbackText = ResourcesProvider.GetString(ResourceTextID.STR_DESCRIPTION);
        public SendFeedbackPageViewModel(INavigationService navigationService, IToastMessageService toastMessageService, IEmailService emailService, IWorkspaceSecurityCenterClient workspaceSecurityCenterClient, IPersistentSettingsService persistentSettingsService) : base(navigationService)
        {
            _navigationService = navigationService;
            _toastMessageService = toastMessageService;
            _emailService = emailService;
            _persistentSettingsService = persistentSettingsService;
            _workspaceSecurityCenterClient = workspaceSecurityCenterClient;
            this.Title = ResourcesProvider.GetString(ResourceTextID.STR_SEND_FEEDBACK);

            // Can-execute is re-checked whenever FeedbackText changes.
            SubmitCommand = new ActionCommand(ExecuteSubmitCommand, CanExecuteSubmitCommand)
                .ObservesProperty(() => FeedbackText);
            CancelCommand = new ActionCommand(OnCancelCommandExecute);
            OnFocusedCommand = new ActionCommand<Editor>(OnFocusedCommandExecute)
            {
                ShouldHideKeyboard = false
            };

        }

        private bool CanExecuteSubmitCommand()
        {
            // Both conditions are required: the body must be non-empty and the placeholder must
            // already be cleared, so untouched placeholder text cannot be submitted.
            return (!string.IsNullOrEmpty(FeedbackText) && !_firstTimeFocusingBody);
        }

        #region CommandHandlers
        /// <summary>
        /// Handle Click Cancel feedback
        /// </summary>
        private async void OnCancelCommandExecute()
        {
            await _navigationService.GoBackAsync(null, useModalNavigation: true);
        }

        /// <summary>
        /// Handle focused command for editor View
        /// </summary>
        /// <param name="editor">focused editor</param>
        private void OnFocusedCommandExecute(Editor editor)
        {
            // Does its work only once; later focus events leave the user's text untouched.
            if (!_firstTimeFocusingBody) return;

            // Clears the placeholder and binds the text color to the ForegroundColor dynamic
            // resource before the flag flips.
            editor.Text = string.Empty;
            editor.SetDynamicResource(Editor.TextColorProperty, "ForegroundColor");
            _firstTimeFocusingBody = false;
        }

        /// <summary>
        /// Send Email
        /// </summary>   
        private async void ExecuteSubmitCommand()
        {
            // Stays null when the improvement program setting is off or building the report fails,
            // and the email is then sent without attachments.
            List<string> attachments = null;

            /// We need to attach a file here because we don't want to send it directly to the SC as they should
            /// decide if they accept or not to send user's information.

            try
            {
                if (_persistentSettingsService.IsLantedorImprovementProgram)
                {
                    attachments = new List<string>() { await PrepareEmailAttachment() };
                }
            }
            catch(Exception e)
            {
                // A failed report is only traced, and sending continues without it.
                Xamarin.Forms.Application.Current.Trace("An error has occurred while preparing email attachment", e, this);
            }

            try
            {

                // The recipient list holds one fixed address.
                var result = await _emailService.SendEmail(Subject, FeedbackText, new List<string>() { "mobilefeedback@feedback.example" }, attachments);

                // A false result shows nothing here; error toasts come from
                // OnEmailServiceEmailError when the service raises EmailError.
                if (result)
                {
                    _toastMessageService.DisplayLongToast(ResourcesProvider.GetString(ResourceTextID.STE_MESSAGE_INFO_FEEDBACK_SUCCESS));
                }
            }

            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while sending feedback", e, this);
            }
        }

        /// <summary>
        /// Since we can't add attachment when launching the mail app, we gather all the information in a file and send it directly.
        /// </summary>
        private async Task<string> PrepareEmailAttachment()
        {
            // The name is fixed in the cache directory, so each call replaces the previous report
            // because File.WriteAllText overwrites existing content.
            string fileName = "DeviceInformation.txt";
            string file = Path.Combine(FileSystem.CacheDirectory, fileName);
            // Sections are appended in a fixed order, each after a dashed header, with CRLF line
            // endings.
            string fileContent = "---------- Device Information----------\r\n";

            /// Get Device Info
            fileContent += TraceHelper.GetCommonDeviceInfoToString();

            fileContent += "\r\n\r\n----------Display Information----------\r\n";

            /// Get Display Info
            fileContent += TraceHelper.GetDeviceDisplayInfoToString();

            fileContent += "\r\n\r\n----------Directory Information----------\r\n";
            /// Get Directory Info
            fileContent += "Directory: " + _workspaceSecurityCenterClient.Directory + "\r\n";
            fileContent += $"SecurityCenterVersion: {_workspaceSecurityCenterClient.SecurityCenterVersion}\r\n";
            fileContent += $"RestVersion: {_workspaceSecurityCenterClient.RestVersion}\r\n";
            fileContent += $"MobileVersion: {_workspaceSecurityCenterClient.MobileVersion}\r\n";
            fileContent += $"PreventRedirection: {_workspaceSecurityCenterClient.PreventRedirection}\r\n";
            fileContent += $"IsLoggedOn: {_workspaceSecurityCenterClient.IsLoggedOn}\r\n";
            fileContent += $"DebugEnabled: {_workspaceSecurityCenterClient.DebugEnabled}\r\n";
            fileContent += $"InboxSizePerUser: {_workspaceSecurityCenterClient.InboxSizePerUser}\r\n";
            fileContent += "\r\n\r\n----------Application Settings----------\r\n";

            /// Get Application Settings
            fileContent += _persistentSettingsService.GetAllSettingsToString();

            fileContent += "\r\n\r\n----------Advanced Settings----------\r\n";
            /// Get AdvancedSettings
            fileContent += _workspaceSecurityCenterClient.AdvancedSettings.GetAllAdvancedSettingsAsString();

            fileContent += "\r\n\r\n----------Features----------\r\n";
            /// Get Features
            fileContent += await GetAvailableFeaturesToString();

            fileContent += "\r\n\r\n----------License----------\r\n";
            /// Get License
            fileContent += $"AccessControl: {_workspaceSecurityCenterClient.LicenseDetails?.AccessControlEnabled}\r\n";
            fileContent += $"AutoVu: {_workspaceSecurityCenterClient.LicenseDetails?.AutoVuEnabled}\r\n";
            fileContent += "PackageName: " + _workspaceSecurityCenterClient.LicenseDetails?.PackageName + "\r\n";
            fileContent += $"PlanManager: {_workspaceSecurityCenterClient.LicenseDetails?.PlanManagerBasic}\r\n";
            fileContent += "SystemId: " + _workspaceSecurityCenterClient.LicenseDetails?.SystemId + "\r\n";
            fileContent += $"Video: {_workspaceSecurityCenterClient.LicenseDetails?.VideoEnabled}\r\n";
            fileContent += $"MissionControl: {_workspaceSecurityCenterClient.LicenseDetails?.MissionControlEnabled}\r\n";

            fileContent += "\r\n\r\n----------Privileges----------\r\n";
            /// Get Privileges
            fileContent += PrivilegeHelper.GetPrivilegesToString(_workspaceSecurityCenterClient.IdentityClaims?.GrantedPrivileges);

            fileContent += "\r\n\r\n----------Diagnostics----------\r\n";
            /// Get detailed diagnostics

            var CurrentApp = Xamarin.Forms.Application.Current;
            // Diagnostics are appended only when the running application implements
            // IDiagnosticHost; otherwise the section stays empty.
            if (CurrentApp is IDiagnosticHost app)
            {
                fileContent += app.DiagnosticTracer.PrintLastDiagnosticsAsString();
            }

            // The file is written only after every section has been gathered, so an exception in
            // any earlier step means no file is written or returned.
            File.WriteAllText(file, fileContent);

            return file;
        }

        private async Task<string> GetAvailableFeaturesToString()
        {
            string info = "";
            // Queried for the connected SecurityCenterVersion; each returned feature becomes one
            // line.
            var features = await _workspaceSecurityCenterClient.FeatureManager.GetAvailableFeatures(_workspaceSecurityCenterClient.SecurityCenterVersion);
            foreach (var feature in features)
            {
                // Blank or whitespace configs print as None, so every line has the same fields.
                var specificConfig = string.IsNullOrWhiteSpace(feature.SpecificConfig) ? "None" : feature.SpecificConfig;
                var serverSpecificConfig = string.IsNullOrWhiteSpace(feature.ServerSpecificConfig) ? "None" : feature.ServerSpecificConfig;
                info += $"Name: {feature.Descriptor.Name}, Enabled: {feature.Enabled}, IsVisible: {feature.IsVisible}, SpecificConfig: {specificConfig}, ServerSpecificConfig: {serverSpecificConfig}\r\n";
            }

            return info;
        }

        private void OnEmailServiceEmailError(object sender, EmailErrorEventArgs e)
        {
            // Only FeatureNotSupported and Unknown produce a toast, and only Unknown is also
            // traced; any other error value is ignored.
            switch (e.Error)
            {
                //No email client installed
                case EmailErrorType.FeatureNotSupported:
                    _toastMessageService.DisplayLongToast(ResourcesProvider.GetString(ResourceTextID.STE_MESSAGE_ERROR_FEEDBACK_FEATURE_NOT_SUPPORTED));
                    break;

                //Unknown Error restart app and check network
                case EmailErrorType.Unknown:
                    _toastMessageService.DisplayLongToast(ResourcesProvider.GetString(ResourceTextID.STE_MESSAGE_ERROR_FEEDBACK_ERROR));
                    Xamarin.Forms.Application.Current.Trace("An error has occurred while sending feedback", e.Exception, this);
                    break;
            }
        }

        #endregion

        #region Lifecycle
        public override async Task OnNavigatedTo(NavigationParameters navigationParameters)
        {
            await base.OnNavigatedTo(navigationParameters);

            if (navigationParameters is Pages.SendFeedback.Parameters sendFeedbackParameters)
            {
                ShowCancelButton = sendFeedbackParameters.ShowCancelButton;
            }

            // Paired with the removal in OnNavigatedFrom, so the handler is attached only while
            // the page is active.
            _emailService.EmailError += OnEmailServiceEmailError;
        }

        public override Task OnNavigatedFrom(NavigationParameters parameters)
        {
            _emailService.EmailError -= OnEmailServiceEmailError;
            return base.OnNavigatedFrom(parameters);
        }



        #endregion

    }
}
