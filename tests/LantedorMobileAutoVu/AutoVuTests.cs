/*
 * Runs the AutoVu licence plate pages and widgets against a server started in the test process and
 * reached over HTTP. InitializeAsync starts the server on a free port, signs the client on, starts
 * AutoVuTestApp and loads its modules, checking that exactly one widget builder, LprWidgetBuilder,
 * is registered. ReportAsync builds a plate report view model, saves the filter and time range in
 * its session data and waits for loading to end; most tests then read its grouped results. Several
 * tests change entities in the server's EntityStore so reads, hits or hotlist plates appear, then
 * poll in 100 ms steps for up to ten seconds until the client sees them.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.AutoVu;
using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.AutoVu.Components.Widgets;
using Lantedor.Mobile.AutoVu.Components.Widgets.ViewModels;
using Lantedor.Mobile.AutoVu.Data;
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.AutoVu.Pages.Views;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Domain;
using Lantedor.Mobile.Windows.Controls.EntityBrowser.Views;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Workspace.Services;
using Lantedor.Workspace.Data;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Xunit;

namespace Lantedor.Tests.AutoVu
{
    /// <summary>
    /// The licence plate pages against the server stand-in, signed on as the administrator, with
    /// the module loaded under a licence that holds AutoVu.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class AutoVuTests : IAsyncLifetime
    {
        /// <summary>
        /// Ids of entities the server holds; the tests read and change them through EntityStore and
        /// filter the reports by them.
        /// </summary>
        private static readonly Guid HotlistId = new Guid("70000000-0000-4000-8000-000000000001");
        private static readonly Guid UnitId = new Guid("50000000-0000-4000-8000-000000000001");
        private WebApplication _server;
        private AutoVuClient _client;
        private AutoVuTestApp _app;

        public async Task InitializeAsync()
        {
            // Forms has to be set up before any page or app below is created.
            FormsPlatform.Init();
            // Port 0 lets the operating system pick a free port; the address actually used is read
            // back from _server.Urls after StartAsync.
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { AutoVuFeaturesEnabled = true }));
            // The token cancels logon after twenty seconds, so a server that never answers fails
            // the setup instead of hanging it.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = AutoVuTestApp.Start(_client);
            // Loads the on-demand module; the assertion after it proves the module's widget
            // builder is the only one registered.
            await ((MobileWorkspace)_app.Workspace).LoadModulesAsync();
            Assert.IsType<LprWidgetBuilder>(Assert.Single(_app.Workspace.Components.Get<IWidgetBuilder>()));
        }

        public async Task DisposeAsync()
        {
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        /// <summary>
        /// The plate report opened with the given filter and time filter (no time limit when none
        /// is given), and the given parameters, once its list is filled.
        /// </summary>
        private async Task<PlateReportPageViewModel> ReportAsync(PlateFilter filter, NavigationParameters parameters = null, TimeFilter time = null, INavigationService navigation = null)
        {
            // A new SessionData per call, so the filters saved by one report don't reach the next
            // one built in the same test.
            var sessionData = new SessionData(null);
            var viewModel = new PlateReportPageViewModel(_client, navigation ?? Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>(), sessionData);
            // The filters are saved under the ids the view model exposes before InitializeAsync,
            // so they are in place when it loads.
            sessionData.Save(viewModel.PlateFilterId, filter);
            sessionData.Save(viewModel.TimeFilterId, time ?? new TimeFilter { SelectedTimeRange = TimeRange.AnyTime });

            await viewModel.InitializeAsync(parameters);
            // Waits at most 100 × 100 ms = 10 s; if the view model is still busy then, it is
            // returned anyway and the test's assertions decide.
            for (int i = 0; i < 100 && viewModel.IsBusy; i++)
                await Task.Delay(100);
            return viewModel;
        }

        [Fact]
        public async Task TheReportListsTheReadsOfTheFilteredPlatesByDayNewestFirst()
        {
            // QueriedPlate holds two terms split by ';'; the plates expected below start with one
            // term or the other, so a term matches more than a whole plate.
            var viewModel = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Read, QueriedPlate = "ABC;XYZ" });

            var groups = viewModel.Results.Cast<PlateResultItemGroup>().ToList();
            // Group headers are local days, so the UTC instant is converted before its date is
            // taken; groups run newest day first.
            var day = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc).ToLocalTime().Date;
            Assert.Equal(new[] { day, day.AddDays(-1) }, groups.Select(g => g.Header));
            Assert.Equal(new[] { "ABC124", "XYZ999" }, groups[0].Select(x => x.Plate));
            Assert.Equal("ABC123", Assert.Single(groups[1]).Plate);
            Assert.Equal("Gate plate reader", groups[1][0].UnitName);
            // ResultsCount counts reads across all groups: 2 in the first plus 1 in the second
            // gives 3.
            Assert.Equal(3, viewModel.ResultsCount);
        }

        [Fact]
        public async Task TheReportListsOnlyTheReadsOfTheChosenTimeRange()
        {
            // The custom range covers one day starting at the local time of a UTC midnight; of the
            // stored reads only ABC123 falls inside it.
            var day = new DateTime(2026, 12, 12, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
            var time = new TimeFilter { SelectedTimeRange = TimeRange.Custom, CustomStartDate = day, CustomEndDate = day.AddDays(1) };

            var viewModel = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Read }, time: time);

            Assert.Equal("ABC123", Assert.Single(viewModel.Results.Cast<PlateResultItemGroup>().SelectMany(g => g)).Plate);
        }

        [Fact]
        public async Task TappingAReadInTheReportShowsItsDetails()
        {
            var opened = new TaskCompletionSource<NavigationParameters>();
            var navigation = new Mock<INavigationService>();
            // The mock completes opened with the parameters the report sends when it navigates to
            // ReadDetails, so the test can build that page's view model itself.
            navigation.Setup(n => n.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.ReadDetails.Id, It.IsAny<NavigationParameters>(), null, true))
                      .Callback<string, NavigationParameters, bool?, bool>((_, parameters, _, _) => opened.TrySetResult(parameters)).ReturnsAsync((INavigationResult)null);
            var report = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Read, QueriedPlate = "ABC123" }, navigation: navigation.Object);

            // Executing the command on the only read of the only group triggers that navigation.
            report.TappedCommand.Execute(report.Results.Cast<PlateResultItemGroup>().Single().Single());
            var viewModel = new ReadDetailsPageViewModel(_client, Mock.Of<INavigationService>(), null, Mock.Of<IToastMessageService>());
            // WaitAsync fails the test after ten seconds if the report never navigates; the
            // captured parameters are then fed to the details view model as navigation would.
            await viewModel.InitializeAsync(await opened.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            Assert.Equal("ABC123", viewModel.PlateRead.Plate);
            Assert.Equal("Gate plate reader", viewModel.UnitName);
            Assert.NotNull(viewModel.ContextImage);
            Assert.NotNull(viewModel.PlateImage);
        }

        [Fact]
        public async Task TheReportListsTheHitsOfTheFilteredTypesWithTheirRule()
        {
            // Asks only for hotlist hits from UnitId; the query further down asks only for permit
            // hits and gets none.
            var viewModel = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Hit, HitTypes = new[] { HitType.Hotlist }, SelectedLprUnits = new[] { UnitId } });

            var hit = Assert.Single(viewModel.Results.Cast<PlateResultItemGroup>().SelectMany(g => g));
            Assert.True(hit.IsHit);
            Assert.Equal("ABC124", hit.Plate);
            // RuleName fills in after the results appear, so it is polled on its own.
            for (int i = 0; i < 100 && hit.RuleName == null; i++)
                await Task.Delay(100);
            Assert.Equal("Stolen vehicles", hit.RuleName);

            viewModel = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Hit, HitTypes = new[] { HitType.Permit } });
            Assert.Equal(0, viewModel.ResultsCount);
        }

        [Fact]
        public async Task AUnitsPreviousEventsOpenThePlateReportOfThatUnit()
        {
            var store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            // A hotlist hit is added to another entity, so the single result asserted below shows
            // that the report opened from the widget keeps only UnitId's hits.
            var patrolHit = new JsonObject { ["Id"] = Guid.NewGuid().ToString(), ["ReadId"] = "80000000-0000-4000-8000-000000000004", ["RuleId"] = HotlistId.ToString(), ["HitType"] = "Hotlist" };
            store.Change(new Guid("50000000-0000-4000-8000-000000000002"), new JsonObject { ["Hits"] = new JsonArray(patrolHit) });
            var opened = new TaskCompletionSource<NavigationParameters>();
            var navigation = new Mock<INavigationService>();
            navigation.Setup(n => n.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.PlateReport.Id, It.IsAny<NavigationParameters>(), null, true))
                      .Callback<string, NavigationParameters, bool?, bool>((_, parameters, _, _) => opened.TrySetResult(parameters)).ReturnsAsync((INavigationResult)null);
            var unit = await _client.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.LprUnitEntity>(UnitId);
            var widget = new LPRUnitWidgetViewModel(_client, navigation.Object, Mock.Of<IToastMessageService>(), Mock.Of<IPageDialogService>(), null);
            // Gives the widget the unit whose command it will run.
            await widget.SetManagedItem(unit, null);
            Assert.Equal("Gate plate camera", Assert.Single(await unit.GetDevicesAsync()).Name);

            // LatestEventsCommand navigates to PlateReport; its captured parameters go to
            // ReportAsync with an empty filter, so any unit filtering comes from those parameters.
            widget.LatestEventsCommand.Execute();
            var viewModel = await ReportAsync(new PlateFilter(), await opened.Task.WaitAsync(TimeSpan.FromSeconds(10)));

            var hit = Assert.Single(viewModel.Results.Cast<PlateResultItemGroup>().SelectMany(g => g));
            Assert.Equal("ABC124", hit.Plate);
        }

        [Fact]
        public async Task MoreThanAHundredReadsShowAHundredAndSayThereAreMore()
        {
            var start = new DateTime(2026, 11, 1, 0, 0, 0, DateTimeKind.Utc);
            // 150 reads an hour apart, plates P000 to P149, which is more than the 100 the report
            // lists.
            var reads = Enumerable.Range(0, 150).Select(i => (JsonNode)new JsonObject { ["Id"] = Guid.NewGuid().ToString(), ["Plate"] = $"P{i:000}", ["Timestamp"] = start.AddHours(i).ToString("o") });
            // The unit's Reads are set to these 150 reads.
            _server.Services.GetRequiredService<global::Server.EntityStore>().Change(UnitId, new JsonObject { ["Reads"] = new JsonArray(reads.ToArray()) });

            var viewModel = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Read });

            // 150 stored reads give 100 listed items with TooManyResults set.
            Assert.Equal(100, viewModel.Results.Cast<PlateResultItemGroup>().SelectMany(g => g).Count());
            Assert.True(viewModel.TooManyResults);
        }

        [Fact]
        public void ThePlateReportFilterHitRulesAndNewWantedPagesLoadTheirViewAndViewModel()
        {
            // Creating each page must set its BindingContext to its own view model.
            Assert.IsType<PlateReportPageViewModel>(new PlateReportPage().BindingContext);
            Assert.IsType<PlateReportFilterPageViewModel>(new PlateReportFilterPage().BindingContext);
            Assert.IsType<HitRulesFilterPageViewModel>(new HitRulesFilterPage().BindingContext);
            Assert.IsType<NewWantedPageViewModel>(new NewWantedPage().BindingContext);
        }

        [Fact]
        public async Task TheHitRulesSearchLooksInThePropertiesOfTheDomainShown()
        {
            var page = new HitRulesFilterPage();
            // FindByName reaches elements named in the page's XAML.
            var browser = (EntityBrowserCtl)page.FindByName("_entityBrowserCtl");
            var searchBar = (SearchView)page.FindByName("_searchBar");
            var domain = new Domain { SearchableProperties = new[] { "Name", "Description" } };

            // The searchable properties may reach the search bar after this call returns, so the
            // bar is polled.
            await browser.SetNewDomainAsync(domain, "");
            for (int i = 0; i < 100 && searchBar.SearchableProperties == null; i++)
                await Task.Delay(100);

            Assert.Same(domain, browser.CurrentDomain);
            Assert.Equal(domain.SearchableProperties, searchBar.SearchableProperties);
        }

        [Fact]
        public async Task ClosingTheHitRulesCriteriaListsTheRuleTypesLeftChosen()
        {
            var viewModel = (HitRulesFilterPageViewModel)new HitRulesFilterPage().BindingContext;
            await viewModel.OnNavigatedTo(new Lantedor.Mobile.AutoVu.Pages.Pages.HitRulesFilter.Parameters());

            await viewModel.ShowSearchCriteriaAsync();
            // Toggles the first rule type; when the criteria pane closes, the types still chosen
            // become the browser's SelectedEntityTypes.
            viewModel.HitRuleTypes[0].SelectItemCommand.Execute();
            await viewModel.HideSearchCriteriaAsync();

            Assert.False(viewModel.IsFiltersPaneVisible);
            Assert.Equal(new[] { "OvertimeRules", "Permits", "PermitRules" }, viewModel.EntityBrowser.SelectedEntityTypes);
        }

        [Fact]
        public async Task HitRulesListTheRulesOfTheSavedTypesAndTheRulePickedFiltersTheHits()
        {
            var viewModel = (HitRulesFilterPageViewModel)new HitRulesFilterPage().BindingContext;
            // Only Hotlists is saved as a chosen type; TaskCompletion on these parameters receives
            // the rules picked when Apply runs.
            var parameters = new Lantedor.Mobile.AutoVu.Pages.Pages.HitRulesFilter.Parameters { SelectedEntityTypes = new[] { "Hotlists" } };
            await viewModel.OnNavigatedTo(parameters);
            // Entities load after navigation without being awaited, so the list is polled.
            for (int i = 0; i < 100 && viewModel.EntityBrowser.Entities.Count == 0; i++)
                await Task.Delay(100);

            var rule = Assert.Single(viewModel.EntityBrowser.Entities);
            Assert.Equal("Stolen vehicles", rule.Entity.Name);
            viewModel.EntityBrowser.SelectItemCommand.Execute(rule);
            viewModel.ApplyCommand.Execute();
            var picked = await parameters.TaskCompletion.Task.WaitAsync(TimeSpan.FromSeconds(10));

            // The picked rules narrow the hit report to the one hit of that rule.
            var report = await ReportAsync(new PlateFilter { PlateReportType = PlateReportType.Hit, HitRules = picked });
            Assert.Equal("ABC124", Assert.Single(report.Results.Cast<PlateResultItemGroup>().SelectMany(g => g)).Plate);
        }

        [Fact]
        public async Task AReadMadeOnTheServerShowsInItsUnitsWidgetAndOpensItsRead()
        {
            var opened = new TaskCompletionSource<NavigationParameters>();
            var navigation = new Mock<INavigationService>();
            navigation.Setup(n => n.NavigateAsync(Lantedor.Mobile.AutoVu.Pages.Pages.ReadDetails.Id, It.IsAny<NavigationParameters>(), null, true))
                      .Callback<string, NavigationParameters, bool?, bool>((_, parameters, _, _) => opened.TrySetResult(parameters)).ReturnsAsync((INavigationResult)null);
            var widget = new LPRUnitWidgetViewModel(_client, navigation.Object, Mock.Of<IToastMessageService>(), Mock.Of<IPageDialogService>(), null);
            await widget.SetManagedItem(await _client.GetEntityAsync<Lantedor.Sdk.Rest.Client.Client.Model.LprUnitEntity>(UnitId), null);

            var store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            // The stored array is changed and a deep copy is sent through Change, since a JsonNode
            // can have only one parent and this array still belongs to the stored object.
            var reads = store.Get(UnitId)["Reads"].AsArray();
            reads.Add(new JsonObject { ["Id"] = Guid.NewGuid().ToString(), ["Plate"] = "JKL777", ["PlateState"] = "QC", ["Timestamp"] = DateTime.UtcNow.ToString("o") });
            store.Change(UnitId, new JsonObject { ["Reads"] = reads.DeepClone() });
            // The test makes no further call to the widget, so PlateData is polled until the
            // widget picks up the new read.
            for (int i = 0; i < 100 && widget.PlateData == null; i++)
                await Task.Delay(100);

            Assert.Equal("JKL777", widget.PlateData.Plate);
            widget.TappedCommand.Execute();
            // The captured parameters are the ReadDetails kind, whose Read carries the plate,
            // image and location.
            var read = ((Lantedor.Mobile.AutoVu.Pages.Pages.ReadDetails.Parameters)await opened.Task.WaitAsync(TimeSpan.FromSeconds(10))).Read;
            Assert.Equal("JKL777", read.Plate);
            Assert.NotNull(read.ContextImage);
            // The added read's JSON has no image or location, yet the read the widget navigates
            // with has both.
            Assert.Equal(45.5022, read.Location?.Latitude);
        }

        [Fact]
        public async Task HitDetailsShowTheRuleOfTheHit()
        {
            // A hit built in the test with HotlistId as its rule; HitType is held as an int.
            var hit = new LprHitReportResult.Hit { HitId = Guid.NewGuid(), LprRuleId = HotlistId, HitType = (int)HitType.Hotlist, Read1Plate = "ABC123", Read1TimestampUtc = DateTime.UtcNow };
            var page = new HitDetailsPage();
            var viewModel = Assert.IsType<HitDetailsPageViewModel>(page.BindingContext);

            // The rule's cell is the first cell of the first section of the page's TableView.
            var rule = (Xamarin.Forms.TextCell)((Xamarin.Forms.TableView)page.Content).Root[0][0];
            var red = Xamarin.Forms.Color.FromHex("#FFFF0000");

            viewModel.PlateHit = new PlateHit(new PlateResultItem(hit, "", "Gate plate reader"));
            // The cell turns this red once the rule has loaded, so the loop waits for the colour
            // before the text is checked.
            for (int i = 0; i < 100 && rule.TextColor != red; i++)
                await Task.Delay(100);

            Assert.Equal("Stolen vehicles", rule.Text);
            Assert.Equal(red, rule.TextColor);
        }
        [Fact]
        public async Task ANewWantedPlateIsAddedToTheHotListOnceItsNumberIsGiven()
        {
            var viewModel = new NewWantedPageViewModel(_client, Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>());
            // The attribute rows load after construction, so they are polled until at least one
            // exists.
            for (int i = 0; i < 100 && (viewModel.Attributes == null || viewModel.Attributes.Count == 0); i++)
                await Task.Delay(100);
            // The plate number row is found by its key among the entry rows.
            var plateNumber = viewModel.Attributes.OfType<EntryRow>().First(x => ((NewWantedPageViewModel.IAttributeRow)x).Key == "PlateNumber");

            // Add stays disabled until the plate number row has a value.
            Assert.False(((ICommand)viewModel.AddCommand).CanExecute(null));
            plateNumber.Value = "ABC123";
            Assert.True(((ICommand)viewModel.AddCommand).CanExecute(null));
            viewModel.AddCommand.Execute();

            var store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            JsonNode plates = null;
            // Add is not awaited, so the store is polled until the hotlist has a Plates entry; the
            // indexer gives null while the key is absent.
            for (int i = 0; i < 100 && plates == null; i++)
            {
                await Task.Delay(100);
                plates = store.Get(HotlistId)["Plates"];
            }
            Assert.Equal("ABC123", (string)Assert.Single(plates.AsArray())["PlateNumber"]);
        }
    }
}
