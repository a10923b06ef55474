/*
 * Exercises the app's own pages through their view models: sign-on against a local test server,
 * the general, security and password settings, the value selection and server pages, login history
 * across restarts, the untrusted-server prompt, diagnostics export and logoff events. View models
 * get Moq mocks for the services a test does not use and real services where the behaviour is
 * under test. Server tests build and start an in-process server on a free loopback port. Tests
 * that change the stored distance unit or dark mode read the original value first and write it
 * back at the end. Asynchronous results are awaited through the polling in WaitUntilAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Application.Pages.Login;
using Lantedor.Mobile.Application.Pages.Login.ViewModels;
using Lantedor.Mobile.Application.Pages.Settings.ViewModels;
using Lantedor.Mobile.Application.Pages.ViewModels;
using Lantedor.Mobile.Application.Services;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Diagnostics;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls.Data;
using Lantedor.Mobile.Windows.Controls.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace;
using Lantedor.Workspace.Common;
using Lantedor.Workspace.SecurityCenterClient;
using Moq;
using Xunit;
using static Lantedor.Mobile.Application.Pages.Pages;

namespace Lantedor.Tests.MobileApplication
{
    /// <summary>
    /// The sign-on, server, settings and diagnostics pages of the app's own module.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class ApplicationTests
    {
        [Fact]
        public async Task AWrongPasswordShowsTheFailureAndAnEmptyUserNameKeepsSignInDisabled()
        {
            FormsPlatform.Init();
            // Port 0 in --urls lets the server pick a free port, and the address it actually binds
            // is read back from server.Urls.
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            var history = new Mock<ILoginHistory>();
            // An empty history, so the page starts with no earlier servers.
            history.Setup(h => h.Items).Returns(new List<LoginInfo>());
            var navigation = Mock.Of<INavigationService>();
            // Any certificate prompt is answered with true, so it never blocks the sign-on.
            var certificates = Mock.Of<ICertificateValidatorService>(c => c.AskForCertificateValidation(It.IsAny<string>()) == Task.FromResult(true));
            var viewModel = new LoginPageViewModel(navigation, Mock.Of<IPageDialogService>(), client, history.Object,
                Mock.Of<IToastMessageService>(), certificates, Mock.Of<IWorkspace>(), Mock.Of<IBiometricsService>(),
                Mock.Of<IOidcClientSignInService>(), new LogonService(client, navigation, history.Object, certificates, new EventAggregator()), Mock.Of<IAnalyticsService>(),
                Mock.Of<IPersistentSettingsService>(), new EventAggregator());

            // Waiting for IsBusy to clear and IsDirectoryEntryValid to hold lets the directory
            // check finish before CanExecute is read.
            viewModel.Directory = server.Urls.First();
            viewModel.Username = string.Empty;
            await WaitUntilAsync(() => !viewModel.IsBusy && viewModel.IsDirectoryEntryValid);
            // This is captured now, while the user name is empty, because the assignments below
            // change what CanExecute returns.
            var canSignInWithoutUserName = viewModel.SignInCommand.CanExecute();
            viewModel.Username = "admin";
            viewModel.Password = "wrong";
            viewModel.SignInCommand.Execute();
            // A non-empty ErrorMessage marks the end of the failed sign-on. The asserts then check
            // that nothing signed on and that the page is no longer busy.
            await WaitUntilAsync(() => !string.IsNullOrEmpty(viewModel.ErrorMessage));

            Assert.False(canSignInWithoutUserName);
            Assert.False(client.IsLoggedOn);
            Assert.False(viewModel.IsBusy);
            client.Dispose();
            await server.StopAsync();
            await server.DisposeAsync();
        }

        [Fact]
        public async Task AChangedGeneralSettingIsReadBackAfterTheServiceRestarts()
        {
            FormsPlatform.Init();
            var settings = new PersistentSettingsService();
            var original = settings.DistanceUnit;
            // This flips to whichever unit is not current, so the stored value really changes
            // whatever earlier runs left behind.
            var changed = original == DistanceUnits.Metric ? DistanceUnits.Imperial : DistanceUnits.Metric;
            var shareLocation = new Mock<IShareLocationService>();
            shareLocation.Setup(s => s.AreRequirementsMetAsync()).ReturnsAsync(false);
            var workspace = Mock.Of<IWorkspace>(w => w.Pages == new List<Lantedor.Workspace.Pages.IPage>());
            var viewModel = new GeneralSettingsPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IWorkspaceSecurityCenterClient>(),
                Mock.Of<IValueSelectionService>(), shareLocation.Object, Mock.Of<INotificationService>(), workspace,
                Mock.Of<IPageDialogService>(), settings, Mock.Of<IBrowserService>());
            // OnNavigatedTo loads the settings into the page. The assignment after it is what the
            // test expects to be persisted.
            await viewModel.OnNavigatedTo(Mock.Of<NavigationParameters>());

            viewModel.DistanceUnit = changed;
            // A new PersistentSettingsService instance models a restart, so the value has to come
            // back from storage and not from the first instance.
            var restarted = new PersistentSettingsService();

            Assert.Equal(changed, restarted.DistanceUnit);
            // Writes back the value read at the start, so later tests and runs see the original
            // unit.
            restarted.DistanceUnit = original;
        }

        [Fact]
        public async Task DarkModeSwitchedInTheGeneralSettingsChangesTheThemeAndIsShownOnTheNextVisit()
        {
            FormsPlatform.Init();
            var original = new PersistentSettingsService().IsDarkMode;
            // A local helper that builds a fresh general settings page on the given settings
            // service and navigates to it.
            async Task<GeneralSettingsPageViewModel> OpenAsync(PersistentSettingsService settings)
            {
                var viewModel = new GeneralSettingsPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IWorkspaceSecurityCenterClient>(),
                    Mock.Of<IValueSelectionService>(), Mock.Of<IShareLocationService>(s => s.AreRequirementsMetAsync() == Task.FromResult(false)),
                    Mock.Of<INotificationService>(), Mock.Of<IWorkspace>(w => w.Pages == new List<Lantedor.Workspace.Pages.IPage>()),
                    Mock.Of<IPageDialogService>(), settings, Mock.Of<IBrowserService>());
                await viewModel.OnNavigatedTo(Mock.Of<NavigationParameters>());
                return viewModel;
            }
            var settings = new PersistentSettingsService();
            // This ThemeService is built on the same settings instance the page writes to, and it
            // is what must switch CurrentTheme when IsDarkMode changes.
            using var theme = new ThemeService(settings);

            (await OpenAsync(settings)).IsDarkMode = !original;

            // If dark mode started off, turning it on must give Theme.Dark, and the reverse.
            Assert.Equal(original ? Theme.Light : Theme.Dark, ThemeService.CurrentTheme);
            // A page opened on a new settings instance must show the changed value, which proves
            // the value was stored.
            Assert.Equal(!original, (await OpenAsync(new PersistentSettingsService())).IsDarkMode);
            new PersistentSettingsService().IsDarkMode = original;
        }

        [Fact]
        public async Task ChangingASettingKeepsTheLocationSharingAnAdministratorEnforced()
        {
            FormsPlatform.Init();
            var settings = new Mock<IPersistentSettingsService>();
            // The enforced flag marks location sharing as set by an administrator. The test
            // expects that changing another setting never writes
            // ShareLocationToSecurityCenterEnabled.
            settings.Setup(s => s.ShareLocationToSecurityCenterEnabledEnforced).Returns(true);
            settings.Setup(s => s.ShareLocationToSecurityCenterEnabled).Returns(true);
            var viewModel = new GeneralSettingsPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IWorkspaceSecurityCenterClient>(),
                Mock.Of<IValueSelectionService>(), Mock.Of<IShareLocationService>(s => s.AreRequirementsMetAsync() == Task.FromResult(false)),
                Mock.Of<INotificationService>(), Mock.Of<IWorkspace>(w => w.Pages == new List<Lantedor.Workspace.Pages.IPage>()),
                Mock.Of<IPageDialogService>(), settings.Object, Mock.Of<IBrowserService>());
            await viewModel.OnNavigatedTo(Mock.Of<NavigationParameters>());

            viewModel.DistanceUnit = viewModel.DistanceUnit == DistanceUnits.Metric ? DistanceUnits.Imperial : DistanceUnits.Metric;

            // VerifySet confirms that the new unit reached the settings service, so the page did
            // save something while leaving sharing untouched.
            settings.VerifySet(s => s.DistanceUnit = viewModel.DistanceUnit);
            settings.VerifySet(s => s.ShareLocationToSecurityCenterEnabled = It.IsAny<bool>(), Times.Never());
        }

        [Fact]
        public void BiometricsSwitchedOnCannotBeChangedWhileSignedOff()
        {
            FormsPlatform.Init();
            var viewModel = new SecuritySettingsPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IBiometricsService>(),
                Mock.Of<IPersistentSettingsService>(s => s.UseBiometrics == true), Mock.Of<IToastMessageService>());

            Assert.False(viewModel.EnableUseBiometricsButton);
        }

        [Fact]
        public async Task TheThirdPartyPageListsTheLibrariesWithTheirLicences()
        {
            FormsPlatform.Init();
            var viewModel = new ThirdPartyPageViewModel(Mock.Of<INavigationService>());

            await viewModel.OnNavigatedTo(Mock.Of<NavigationParameters>());

            // The ?. passes a null to Assert.Contains instead of throwing when HtmlText is
            // missing, so the test fails as an assertion.
            Assert.Contains("Xamarin.Forms, Xamarin.Forms.Maps: MIT License", viewModel.HtmlText?.Html);
        }

        [Fact]
        public async Task TheDistanceUnitIsChosenOnTheValueSelectionPageAndCancellingKeepsIt()
        {
            FormsPlatform.Init();
            var settings = new PersistentSettingsService();
            var original = settings.DistanceUnit;
            settings.DistanceUnit = DistanceUnits.Metric;
            // This is declared before the navigation mock so each step below can swap in what the
            // simulated user does on the page.
            Action<ValueSelectionPageViewModel> user = null;
            var navigation = ValueSelectionNavigation(page => user(page));
            var workspace = Mock.Of<IWorkspace>(w => w.Pages == new List<Lantedor.Workspace.Pages.IPage>());
            var viewModel = new GeneralSettingsPageViewModel(navigation, Mock.Of<IWorkspaceSecurityCenterClient>(),
                new ValueSelectionService(navigation), Mock.Of<IShareLocationService>(s => s.AreRequirementsMetAsync() == Task.FromResult(false)),
                Mock.Of<INotificationService>(), workspace, Mock.Of<IPageDialogService>(), settings, Mock.Of<IBrowserService>());
            await viewModel.OnNavigatedTo(Mock.Of<NavigationParameters>());

            // Picking the last value has to choose Imperial, which the wait below expects.
            user = page => ((ValueSelectionItem)page.Values.Last()).SelectValueCommand.Execute();
            viewModel.SelectDistanceUnitCommand.Execute();
            await WaitUntilAsync(() => viewModel.DistanceUnit == DistanceUnits.Imperial);
            user = page => page.CancelCommand.Execute();
            viewModel.SelectDistanceUnitCommand.Execute();
            // A cancel gives nothing to wait for, so a fixed delay lets it complete before the
            // stored unit is read.
            await Task.Delay(200);

            // The unit is read from a new service instance so the check is on the stored value,
            // not on the page.
            Assert.Equal(DistanceUnits.Imperial, new PersistentSettingsService().DistanceUnit);
            settings.DistanceUnit = original;
        }

        [Fact]
        public async Task AListAsInitialSelectionChoosesSeveralValuesAndCancellingHandsBackNothing()
        {
            FormsPlatform.Init();
            // The user selects the second value on top of the initial "a" and confirms with Done,
            // so the expected list is a and b.
            Action<ValueSelectionPageViewModel> user = page => { ((ValueSelectionItem)page.Values[1]).SelectValueCommand.Execute(); page.DoneCommand.Execute(); };
            // Navigation goes through the mock built by ValueSelectionNavigation, so no real page
            // is shown.
            var service = new ValueSelectionService(ValueSelectionNavigation(page => user(page)));

            var chosen = await service.SelectFromWithInitialSelection(new List<string> { "a", "b", "c" }, new List<string> { "a" }).RunWithListResult<string>();
            user = page => page.CancelCommand.Execute();
            var cancelled = await service.SelectFromWithInitialSelection(new List<string> { "a", "b" }, new List<string> { "a" }).RunWithListResult<string>();

            Assert.Equal(new[] { "a", "b" }, chosen);
            // A cancelled selection hands back null, not an empty list.
            Assert.Null(cancelled);
        }

        [Fact]
        public async Task SigningOffTellsThoseWaitingThatTheUserSignedOff()
        {
            var events = new EventAggregator();
            var signedOff = false;
            // Subscribed before the logoff, so the flag records the published UserLoggedOffEvent.
            events.GetEvent<UserLoggedOffEvent>().Subscribe(() => signedOff = true);
            var logon = new LogonService(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<INavigationService>(), Mock.Of<ILoginHistory>(),
                Mock.Of<ICertificateValidatorService>(), events);

            await logon.LogoffManuallyAsync();

            Assert.True(signedOff);
            Assert.Equal(LogonServiceState.LogedOff, logon.State);
        }

        [Fact]
        public async Task AFavouriteCameraIsKeptOnTheServerAndBackAfterSigningOffAndOnAgain()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            // The LogonService is built for what its constructor sets up on the client and the
            // events. Its reference is not kept.
            _ = new LogonService(client, Mock.Of<INavigationService>(), Mock.Of<ILoginHistory>(), Mock.Of<ICertificateValidatorService>(), new EventAggregator());
            var signOn = new MobileBasicLogonInfo(server.Urls.First(), "admin", "admin");
            var favourites = UserSettings.Instance;
            // Loading the user's settings starts by emptying the favourites.
            favourites.Favorites[Guid.NewGuid()] = null;
            // The random entry added above acts as a marker: the wait below passes only once
            // sign-on has reloaded the favourites and emptied them.
            await client.LogonAsync(signOn, CancellationToken.None);
            await WaitUntilAsync(() => favourites.Favorites.Count == 0);
            // The camera entity is read from the test server after sign-on.
            var camera = await client.GetEntityAsync<Entity>(new Guid("c0000000-0000-4000-8000-000000000001"));

            var added = await favourites.AddFavorite(camera);
            await client.LogoffAsync();
            // Read straight after signing off, when the test expects the favourites to be cleared
            // locally.
            var keptSignedOff = favourites.IsFavorite(camera.Id);
            await client.LogonAsync(signOn, CancellationToken.None);
            // Signing on again must load the favourite back from the server for this wait to pass.
            await WaitUntilAsync(() => favourites.IsFavorite(camera.Id));

            Assert.Equal(UserSettings.FavoriteOperationResult.Succeeded, added.Result);
            Assert.False(keptSignedOff);
            await server.StopAsync();
        }

        /// <summary>
        /// Navigation whose value selection page is shown to a user who acts on it.
        /// </summary>
        private static INavigationService ValueSelectionNavigation(Action<ValueSelectionPageViewModel> user)
        {
            // The mock plays navigation to the value selection page. It builds the page view
            // model, lets the user delegate act on it, and completes with whatever the page puts
            // into the TaskCompletion source.
            var navigation = new Mock<INavigationService>();
            navigation.Setup(n => n.NavigateAsyncWithResult(Mobile.Interfaces.Pages.ValueSelection.Id, It.IsAny<TaskCompletionNavigationParameters<IList<IValueSelection>>>(), It.IsAny<bool>()))
                .Returns(async (string id, TaskCompletionNavigationParameters<IList<IValueSelection>> parameters, bool animated) =>
                {
                    // navigation.Object is read inside the callback, after setup, so the page gets
                    // the same mocked navigation.
                    var page = new ValueSelectionPageViewModel(navigation.Object, Mock.Of<IToastMessageService>());
                    await page.InitializeAsync(parameters);
                    user(page);
                    // This waits until the user's actions make the page set its result. A delegate
                    // that never does so leaves the call waiting.
                    var result = await parameters.TaskCompletion.Task;
                    return Mock.Of<INavigationResult<IList<IValueSelection>>>(r => r.Result == result);
                });
            return navigation.Object;
        }

        [Fact]
        public async Task ServerPageListsTheServersAddedAndReturnsTheOneChosen()
        {
            FormsPlatform.Init();
            var history = new LoginHistory(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IToastMessageService>(), new EventAggregator());
            // The history loads in the background, so it is cleared only after IsLoaded, and the
            // two entries are added after that.
            await WaitUntilAsync(() => history.IsLoaded);
            history.Clear();
            history.SetLatest(new LoginInfo("first.example:4590", new List<string>(), "admin", null, DateTime.MinValue));
            // Added last, this entry becomes Latest and is the one the page shows as current.
            history.SetLatest(new LoginInfo("127.0.0.1:4590", new List<string>(), "admin", null, DateTime.MinValue));

            var viewModel = new ServerPageViewModel(history, Mock.Of<IPageDialogService>(), Mock.Of<INavigationService>());
            // With EnableCurrentConnection false, the current entry cannot be chosen, which the
            // CanExecute assert checks.
            var parameters = new Mobile.Application.Pages.Pages.Server.Parameters { EnableCurrentConnection = false };
            await viewModel.OnNavigatedTo(parameters);
            var current = viewModel.PriorLoginInfos.Single(item => item.IsCurrent);
            var other = viewModel.PriorLoginInfos.Single(item => !item.IsCurrent);
            viewModel.ServerSelectedCommand.Execute(other);

            Assert.Equal("127.0.0.1:4590", current.Info.Directory);
            Assert.False(viewModel.ServerSelectedCommand.CanExecute(current));
            // Choosing the other entry completes the page's TaskCompletion with that entry.
            Assert.Equal("first.example:4590", (await parameters.TaskCompletion.Task).Directory);
        }

        [Fact]
        public async Task ClearingAServersAliasIsStillClearedAfterARestart()
        {
            FormsPlatform.Init();
            // Builds new LoginHistory instances, each one a simulated restart, 50 ms apart. It
            // stops when the condition holds or on the 101st try, since a write may reach storage
            // only after the call returns.
            async Task<LoginHistory> RestartWhenAsync(Func<LoginHistory, bool> condition)
            {
                for (var i = 0; ; i++)
                {
                    var loaded = new LoginHistory(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IToastMessageService>(), new EventAggregator());
                    await WaitUntilAsync(() => loaded.IsLoaded);
                    if (condition(loaded) || i == 100)
                        return loaded;
                    await Task.Delay(50);
                }
            }
            // The first load accepts any state, because the test clears it next.
            var history = await RestartWhenAsync(h => true);
            history.Clear();
            history.SetLatest(new LoginInfo("127.0.0.1:4590", new List<string>(), "admin", null, DateTime.MinValue));
            history.SetAlias(history.Latest, "Head office");
            // Waits until a fresh load sees the alias before the page is opened on that history.
            history = await RestartWhenAsync(h => h.Latest?.HasAlias == true);
            // The action sheet mock answers with the clear-alias label, so the options command
            // acts as if the user picked that option.
            var dialogs = Mock.Of<IPageDialogService>(d => d.DisplayActionSheetAsync(It.IsAny<string>(), It.IsAny<string>(), null, It.IsAny<string[]>())
                == Task.FromResult(Lantedor.Resources.ResourcesProvider.GetString("STE_LABEL_CLEAR_ALIAS")));
            var viewModel = new ServerPageViewModel(history, dialogs, Mock.Of<INavigationService>());
            await viewModel.OnNavigatedTo(new Mobile.Application.Pages.Pages.Server.Parameters { EnableCurrentConnection = true });

            // Single works here because the history holds only the one entry set above.
            viewModel.OptionsRequestedCommand.Execute(viewModel.PriorLoginInfos.Single());

            // A fresh load must show no alias for the clearing to count as stored.
            Assert.False((await RestartWhenAsync(h => h.Latest?.HasAlias == false)).Latest.HasAlias);
        }

        [Fact]
        public async Task ASignOnIsRecordedAfterAnEntryKeptWithoutUserName()
        {
            FormsPlatform.Init();
            var history = new LoginHistory(Mock.Of<IWorkspaceSecurityCenterClient>(), Mock.Of<IToastMessageService>(), new EventAggregator());
            // An entry with a token but no user name, saved first for the same directory.
            var keptWithoutUserName = new LoginInfo { Directory = "first.example:4590", Token = "token" };
            await WaitUntilAsync(() => history.IsLoaded);
            history.SetLatest(keptWithoutUserName);

            history.SetLatest(new LoginInfo("first.example:4590", new List<string>(), "admin", null, DateTime.MinValue));

            // The later sign-on with a user name must become Latest and be found by directory and
            // user name, so the entry without a name does not hide it.
            Assert.Same(history.Latest, history.Find("first.example:4590", "admin"));
        }

        [Fact]
        public async Task ProceedingOnAnUntrustedServerAndThenCancellingKeepsTheFirstAnswer()
        {
            FormsPlatform.Init();
            var viewModel = new UntrustedServerPageViewModel(Mock.Of<INavigationService>());
            var parameters = new UntrustedServerPageParameters();
            await viewModel.InitializeAsync(parameters);

            // Proceed completes the page's result with true, and the Cancel after it must not
            // change the answer already given.
            viewModel.ProceedCommand.Execute();
            viewModel.CancelCommand.Execute();

            Assert.True(await parameters.TaskCompletion.Task);
        }

        [Fact]
        public async Task DiagnosticsAreFilteredBySeverityAndExportedInTheChosenFormat()
        {
            FormsPlatform.Init();
            var tracer = new Mock<IDiagnosticTracer>();
            // One Information entry and one Error entry, so filtering out Information must leave
            // only the error.
            tracer.Setup(t => t.LastDiagnostics).Returns(new List<DiagnosticData>
            {
                new DiagnosticData("Application", "Information", "Signed on", string.Empty),
                new DiagnosticData("Application", "Error", "Server unreachable", string.Empty)
            });
            // The instance is not kept. Constructing a Xamarin.Forms Application makes it
            // Application.Current, which carries the tracer through IDiagnosticHost.
            new DiagnosticTestApp(tracer.Object);
            DiagnosticExport.Parameters exportParameters = null;
            var navigation = new Mock<INavigationService>();
            // The callback captures the parameters the share command hands to the export page, so
            // the test can open that page with them.
            navigation.Setup(n => n.NavigateAsyncWithResult(DiagnosticExport.Id, It.IsAny<TaskCompletionNavigationParameters<string>>(), true))
                      .Callback<string, TaskCompletionNavigationParameters<string>, bool>((id, p, animated) => exportParameters = (DiagnosticExport.Parameters)p)
                      .ReturnsAsync(Mock.Of<INavigationResult<string>>());
            var diagnostics = new DiagnosticsPageViewModel(navigation.Object, Mock.Of<IToastMessageService>());
            await diagnostics.OnNavigatedTo(Mock.Of<NavigationParameters>());
            diagnostics.CurrentFilterContext.SetLogSeverityEnabled("Information", false);
            // A second OnNavigatedTo follows the filter change, and the assert below expects the
            // list then to hold only the error.
            await diagnostics.OnNavigatedTo(Mock.Of<NavigationParameters>());
            diagnostics.ShareCommand.Execute();
            await WaitUntilAsync(() => exportParameters != null);

            var settings = new Mock<IPersistentSettingsService>();
            // JSON is set as the stored export format, so the exported text must start with a
            // brace.
            settings.Setup(s => s.DiagnosticExportFormat).Returns(ExportFormat.Json);
            var cachedDiagnostics = new Mock<ICachedDiagnosticService>();
            // There are no cached diagnostics, so the exported text comes only from what the share
            // passed on.
            cachedDiagnostics.Setup(c => c.GetCachedDiagnostics()).Returns(new List<DiagnosticData>());
            var export = new DiagnosticExportPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IValueSelectionService>(), new SerializationService(), settings.Object, cachedDiagnostics.Object);
            await export.OnNavigatedTo(exportParameters);
            export.OnExportCommand.Execute(null);
            var exported = await exportParameters.TaskCompletion.Task;

            Assert.Equal(new[] { "Server unreachable" }, diagnostics.DiagnosticItems.Select(d => d.Message));
            Assert.StartsWith("{", exported.TrimStart());
            Assert.Contains("Server unreachable", exported);
            // The Information entry that was filtered out must not reach the export either.
            Assert.DoesNotContain("Signed on", exported);
        }

        [Fact]
        public void TheBuildDateIsTheDayTheModuleWasBuilt()
        {
            // The build date must not be later than today in UTC.
            Assert.InRange(new BuildDateService().BuildDate, new DateTime(2020, 1, 1), DateTime.UtcNow.Date);
        }

        [Fact]
        public void ChangePasswordIsRefusedWhileTheTwoNewPasswordEntriesDiffer()
        {
            FormsPlatform.Init();
            var viewModel = new ChangePasswordPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IWorkspaceSecurityCenterClient>());
            viewModel.OldPassword = "old";
            viewModel.NewPassword = "New-pass1";
            // The confirmation differs by one character, so sending must stay disabled and the
            // mismatch hint must be shown.
            viewModel.ConfirmedNewPassword = "New-pass2";

            Assert.False(viewModel.SendCommand.CanExecute());
            Assert.Equal(Lantedor.Resources.ResourcesProvider.GetString("STR_PASSWORD_DONT_MATCH"), viewModel.PasswordComplexityHint);
            viewModel.ConfirmedNewPassword = "New-pass1";
            // Once both entries match, the command becomes available, which shows the mismatch was
            // the only thing blocking it.
            Assert.True(viewModel.SendCommand.CanExecute());
        }

        [Fact]
        public async Task AnExpiredPasswordIsChangedBeforeSigningOnWithTheNewOne()
        {
            FormsPlatform.Init();
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            var directory = server.Urls.First();

            // The server refuses the guard account with PasswordExpired, and the refusal carries
            // the password rules the change page needs.
            var refused = await client.LogonAsync(new MobileBasicLogonInfo(directory, "guard", "guard"), default);
            var viewModel = new ChangePasswordPageViewModel(Mock.Of<INavigationService>(), client);
            var parameters = new ChangePassword.Parameters { Username = "guard", Directory = directory, PasswordConstraints = refused.PasswordConstraints };
            await viewModel.OnNavigatedTo(parameters);
            viewModel.OldPassword = "guard";
            // Nine characters, above the minimum of 8 that the refusal reports.
            viewModel.NewPassword = viewModel.ConfirmedNewPassword = "Guard2026";
            viewModel.SendCommand.Execute();
            // The page completes its TaskCompletion with the new password, which is then used to
            // sign on.
            var changed = await parameters.TaskCompletion.Task;
            var signedOn = await client.LogonAsync(new MobileBasicLogonInfo(directory, "guard", changed), default);

            Assert.Equal("PasswordExpired", refused.LogonResult);
            Assert.Equal(8, refused.PasswordConstraints.MinCharacters);
            Assert.Equal(System.Net.HttpStatusCode.OK, signedOn.StatusCode);
            client.Dispose();
            await server.StopAsync();
            await server.DisposeAsync();
        }

        [Fact]
        public async Task AnotherSendWhileThePasswordIsBeingChangedLeavesThePageBusy()
        {
            FormsPlatform.Init();
            using var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            var viewModel = new ChangePasswordPageViewModel(Mock.Of<INavigationService>(), client);
            await using var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            // Unlike the test above, no PasswordConstraints are passed here.
            var parameters = new ChangePassword.Parameters { Username = "guard", Directory = server.Urls.First() };
            await viewModel.OnNavigatedTo(parameters);
            viewModel.OldPassword = "guard";
            viewModel.NewPassword = viewModel.ConfirmedNewPassword = "Guard2026";

            viewModel.SendCommand.Execute();
            // The second Execute comes while the first change is still running. IsBusy is read
            // straight after, and the asserts expect the page to be busy and the first change to
            // still complete.
            viewModel.SendCommand.Execute();
            var busy = viewModel.IsBusy;

            Assert.Equal("Guard2026", await parameters.TaskCompletion.Task);
            Assert.True(busy);
            await server.StopAsync();
        }

        /// <summary>
        /// Polls up to 200 times at 50 ms, about 10 s, then asserts the condition, so a timeout
        /// fails the test instead of hanging it.
        /// </summary>
        private static async Task WaitUntilAsync(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
                await Task.Delay(50);
            Assert.True(condition());
        }

        /// <summary>
        /// A minimal application that exposes the given tracer through IDiagnosticHost for the
        /// diagnostics test.
        /// </summary>
        private sealed class DiagnosticTestApp : Xamarin.Forms.Application, IDiagnosticHost
        {
            public DiagnosticTestApp(IDiagnosticTracer tracer)
            {
                DiagnosticTracer = tracer;
            }

            public IDiagnosticTracer DiagnosticTracer { get; }
        }
    }
}
