/*
 * Builds the About page's values once in the constructor: the app version, the build date and a
 * device label made from the workspace device name and id. It then exposes commands that copy that
 * label to the clipboard, open two fixed web addresses through the browser service, show a license
 * PDF chosen by the UI language, or navigate to the third-party page. Each handler catches any
 * exception and traces it through the current Application instead of letting it escape.
 */
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Resources;
using Lantedor.Workspace;
using Prism.Services;
using Xamarin.Forms;
using Plugin.Clipboard;
using System;
using System.Linq;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Client;
using DependencyService = Xamarin.Forms.DependencyService;

namespace Lantedor.Mobile.Application.Pages.Settings.ViewModels
{
    /// <summary>
    /// About page view model
    /// </summary>
    public sealed class AboutPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Backing fields for the bound properties below. They are written only through SetProperty
        /// in the property setters.
        /// </summary>
        private string m_appVersion;
        private DateTime? m_appReleaseDate;
        private string m_deviceId;

        private readonly IBrowserService _browserService;

        /// <summary>
        /// OpenWebCommand
        /// </summary>
        public ActionCommand OpenWebCommand { get; }
        /// <summary>
        /// CopyIdToClipboardCommand
        /// </summary>
        public ActionCommand CopyIdToClipboardCommand { get; }
        /// <summary>
        /// ShowLicenseAgreementCommand
        /// </summary>
        public ActionCommand ShowLicenseAgreementCommand { get; }

        /// <summary>
        /// ShowThirdPartyCommand
        /// </summary>
        public ActionCommand ShowThirdPartyCommand { get; }

        /// <summary>
        /// ShowPrivacyPolicyCommand
        /// </summary>
        public ActionCommand ShowPrivacyPolicyCommand { get; }

        /// <summary>
        /// Application version
        /// </summary>
        public string AppVersion
        {
            get => m_appVersion;
            set => SetProperty(ref m_appVersion, value);
        }

        /// <summary>
        /// Release date of this app version
        /// </summary>
        public DateTime? AppReleaseDate
        {
            get => m_appReleaseDate;
            set => SetProperty(ref m_appReleaseDate, value);
        }

        /// <summary>
        /// Device Id
        /// </summary>
        public string DeviceId
        {
            get => m_deviceId;
            set => SetProperty(ref m_deviceId, value);
        }

        /// <summary>
        /// Workspace
        /// </summary>
        public IWorkspace Workspace { get; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="navigationService">Navigation service</param>
        /// <param name="workspace">Workspace</param>
        /// <param name="buildDateService">Build date service that determines the build date of the app</param>
        public AboutPageViewModel(INavigationService navigationService, IWorkspace workspace, IBuildDateService buildDateService, IBrowserService browserService)
            : base(navigationService)
        {
            Workspace = workspace;
            Title = ResourcesProvider.GetString("Str_About");
            _browserService = browserService;

            AppVersion = Workspace.ApplicationVersion;
            // The build date is nullable, so bindings to AppReleaseDate must handle a missing
            // date.
            AppReleaseDate = buildDateService.BuildDate;

            // For example, DeviceName "Pixel" with DeviceId "A1" gives "Pixel(A1)", with no space.
            // A null or empty id leaves only the name.
            var deviceId = !String.IsNullOrEmpty(Workspace.DeviceId)
                ? "(" + Workspace.DeviceId + ")"
                : string.Empty;

            DeviceId = Workspace.DeviceName + deviceId;

            // The commands are get-only, so they can only be created here.
            OpenWebCommand = new(OnOpenWebCommandExecute);
            CopyIdToClipboardCommand = new(OnCopyToClipboardCommandExecute);
            ShowLicenseAgreementCommand = new(OnShowLicenseAgreementCommandExecute);
            ShowThirdPartyCommand = new(OnShowThirdPartyCommandExecute);
            ShowPrivacyPolicyCommand = new(OnShowPrivacyPolicyCommandExecute);
        }

        private void OnCopyToClipboardCommandExecute()
        {
            // Copies the combined label, including the parentheses, not the bare workspace device
            // id.
            CrossClipboard.Current.SetText(DeviceId);

        }

        /// <summary>
        /// The handler is async void so it can serve as an ActionCommand callback. A failure after
        /// the await has no caller to reach, so the catch is what keeps the exception contained.
        /// </summary>
        private async void OnOpenWebCommandExecute()
        {
            try
            {
                await _browserService.OpenUriAsync(new Uri(@"https://xamarin.com/platform"));
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace(string.Concat("An error has occurred while navigating"), e, this);
            }
        }


        private void OnShowLicenseAgreementCommandExecute()
        {
            try
            {
                // Resolves the platform implementation each time the command runs. When none comes
                // back, the command silently does nothing.
                var documentService = DependencyService.Get<IDocumentService>();
                if (documentService != null)
                {
                    var filename = @"LantedorSoftwareLicenseAgreementEn.pdf";
                    // Only the two-letter language decides the file. For example, "fr-CA" gives
                    // "fr" and the French PDF, while "de-DE" keeps the English one.
                    if (ResourcesProvider.CurrentCulture.TwoLetterISOLanguageName == "fr")
                    {
                        filename = @"LantedorSoftwareLicenseAgreementFr.pdf";
                    }
                    // Passes the file name together with a localized title for the document view.
                    documentService.DocumentService(filename, ResourcesProvider.GetString("STR_LICENCE_AGREEMENT"));
                }
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace(string.Concat($"An error has occurred while navigating"), e, this);
            }
        }

        private async void OnShowThirdPartyCommandExecute()
        {
            try
            {
                // Navigates by the page id; any navigation failure is traced below.
                await NavigationService.NavigateAsync(Pages.ThirdParty.Id);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace(string.Concat($"An error has occurred while navigating"), e, this);
            }
        }

        private async void OnShowPrivacyPolicyCommandExecute()
        {
            try
            {
                // Opens the privacy policy through the same browser service and uses the same
                // error handling as OpenWebCommand.
                await _browserService.OpenUriAsync(new Uri(@"https://www.lantedor.example/legal/privacy"));
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("An error has occurred while navigating", e, this);
            }
        }
    }
}
