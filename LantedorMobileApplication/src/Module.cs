/*
 * Registers the application's services, its pages and a tiles page descriptor for the main menu
 * with the workspace. RegisterTypes does all of this work, binding each service interface to an
 * implementation and each page type to an id, while OnInitialized adds nothing afterwards.
 */
using Lantedor.Mobile.Application.Pages.Login.Views;
using Lantedor.Mobile.Application.Pages.Menu.Views;
using Lantedor.Mobile.Application.Pages.Settings;
using Lantedor.Mobile.Application.Pages.Settings.Views;
using Lantedor.Mobile.Application.Pages.Views;
using Lantedor.Mobile.Application.Services;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.UI.Core.Components;
using Lantedor.Mobile.Windows.Controls.Pages;
using Lantedor.Workspace;
using Lantedor.Workspace.Modules;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Mobile.Windows.Controls.Services.Views;
using Lantedor.Mobile.Windows.Controls.Tiles;

namespace Lantedor.Mobile.Application
{
    /// <summary>
    /// Unlike the access-control module, this class has no Licensable attribute, so nothing in it
    /// ties registration to a license flag.
    /// </summary>
    public sealed class Module : WorkspaceModuleBase
    {
        public Module(IWorkspace workspace, IWorkspaceSecurityCenterClient scClient)
            : base(workspace, scClient)
        {

        }

        /// <summary>
        /// Services are registered first and pages after. Each page type is bound to the Id of one
        /// entry from this module's Pages.Pages, from the shared Interfaces.Pages, or from
        /// Windows.Controls.Pages.Pages.
        /// </summary>
        protected override void RegisterTypes()
        {
            // Three registration calls appear here: RegisterService, RegisterSingletonService and
            // RegisterAndInstanciateSingletonService. Moving a service from one call to another
            // changes how the base class registers it, so the call chosen on each line matters as
            // much as the type pair.
            RegisterService<IBuildDateService, BuildDateService>();
            RegisterSingletonService<IBiometricsService, BiometricsService>();
            RegisterService<IDeviceLocation, DeviceLocation>();
            RegisterService<IAllowedEntityTypeService, AllowedEntityTypeService>();
            RegisterSingletonService<ICachedMobileApplication, CachedMobileApplication>();
            // From this line to the end of the service block, every service uses
            // RegisterAndInstanciateSingletonService, one interface and implementation pair per
            // line.
            RegisterAndInstanciateSingletonService<ICachingService, CachingService>();
            RegisterAndInstanciateSingletonService<IEnvelopeBuilderService, EnvelopeBuilderService>();
            RegisterAndInstanciateSingletonService<IPushNotificationService, PushNotificationService>();
            RegisterAndInstanciateSingletonService<IMailboxService, MailboxService>();
            RegisterAndInstanciateSingletonService<INotificationService, NotificationService>();
            // The login history implementation is qualified with Pages.Login because its class
            // lives in that namespace, not in Services.
            RegisterAndInstanciateSingletonService<ILoginHistory, Pages.Login.LoginHistory>();
            RegisterAndInstanciateSingletonService<ILogonService, LogonService>();
            RegisterAndInstanciateSingletonService<IDiagnosticService, DiagnosticService>();
            RegisterAndInstanciateSingletonService<ICachedDiagnosticService, CachedDiagnosticService>();
            RegisterAndInstanciateSingletonService<ICertificateValidatorService, CertificateValidatorService>();
            RegisterAndInstanciateSingletonService<IShareLocationService, ShareLocationService>();
            RegisterAndInstanciateSingletonService<IDevModeService, DevModeService>();

            // Pages
            RegisterPage<GeneralSettingsPage>(Pages.Pages.GeneralSettings.Id);
            RegisterPage<AboutPage>(Pages.Pages.About.Id);
            RegisterPage<ThirdPartyPage>(Pages.Pages.ThirdParty.Id);
            RegisterPage<PrivacyPolicyPage>(Pages.Pages.PrivacyPolicy.Id);
            RegisterPage<NotificationsSettingsPage>(Pages.Pages.NotificationSettings.Id);
            RegisterPage<AdvancedSettingsPage>(Pages.Pages.AdvancedSettings.Id);
            RegisterPage<ImprovementProgramPage>(Pages.Pages.ImprovementProgram.Id);
            RegisterPage<SecuritySettingsPage>(Pages.Pages.SecuritySettings.Id);
            RegisterPage<SupportPage>(Pages.Pages.Support.Id);
            // Pages shared across modules take their ids from Interfaces.Pages instead of this
            // module's Pages.Pages. These are navigation, login, the connecting and logging-off
            // popups, entity selection, main frame and startup.
            RegisterPage<ExtendedNavigationPage>(Interfaces.Pages.Navigation.Id);
            RegisterPage<LoginPage>(Interfaces.Pages.Login.Id);
            RegisterPage<UntrustedServerPage>(Pages.Pages.UntrustedServer.Id);
            RegisterPage<ConnectingPopupPage>(Interfaces.Pages.ConnectingPopup.Id);
            RegisterPage<LoggingOffPopupPage>(Interfaces.Pages.LoggingOffPopup.Id);
            RegisterPage<Pages.Login.Views.ChangePasswordPage>(Pages.Pages.ChangePassword.Id);
            RegisterPage<ElementSelectionPage>(Interfaces.Pages.EntitySelection.Id);
            // The entity-browser selection page is the only page here keyed by an id from the
            // Windows controls library.
            RegisterPage<EntityBrowserSelectionPage>(Windows.Controls.Pages.Pages.EntityBrowserSelection.Id);
            RegisterPage<MainFramePage>(Interfaces.Pages.MainFrame.Id);
            RegisterPage<StartupPage>(Interfaces.Pages.Startup.Id);
            RegisterPage<SideMenuPage>(Pages.Pages.SideMenu.Id);
            RegisterPage<InboxPage>(Pages.Pages.Inbox.Id);
            RegisterPage<MainDiagnosticsPage>(Pages.Pages.MainDiagnosticsPage.Id);
            RegisterPage<DiagnosticPage>(Pages.Pages.Diagnostic.Id);
            RegisterPage<DiagnosticsFilterPage>(Pages.Pages.DiagnosticsFilter.Id);
            RegisterPage<DiagnosticExportPage>(Pages.Pages.DiagnosticExport.Id);
            RegisterPage<SendFeedbackPage>(Pages.Pages.SendFeedback.Id);
            RegisterPage<TestNetworkPage>(Pages.Pages.TestNetwork.Id);
            RegisterPage<DevModeMDMSettingsPage>(Pages.Pages.DevModeMDMSettings.Id);
            RegisterPage<DevModeAdvancedSettingsPage>(Pages.Pages.DevModeAdvancedSettings.Id);
            RegisterPage<ServerPage>(Pages.Pages.Server.Id);
            RegisterPage<Pages.Settings.DevModeMainPage>(Pages.Pages.DevMode.Id);
            // Apart from the pages bound to ids, a tiles page descriptor is registered for the
            // main-menu page context.
            RegisterPageDescriptor(new TilesPageDescriptor(PageContexts.MainMenu));
        }


        /// <summary>
        /// This method is empty, so nothing runs after initialization and all setup has to happen
        /// in RegisterTypes.
        /// </summary>
        protected override void OnInitialized()
        {
        }
    }
}
