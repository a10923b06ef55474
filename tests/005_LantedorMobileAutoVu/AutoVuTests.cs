using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Lantedor.Mobile.AutoVu;
using Lantedor.Mobile.AutoVu.Common;
using Lantedor.Mobile.AutoVu.Components.Widgets;
using Lantedor.Mobile.AutoVu.Data;
using Lantedor.Mobile.AutoVu.Pages;
using Lantedor.Mobile.AutoVu.Pages.ViewModels;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Widgets;
using Lantedor.Workspace.Services;
using TimeFilter = Lantedor.Workspace.Data.TimeFilter;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Newtonsoft.Json.Linq;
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
        private static readonly Guid HotlistId = new Guid("70000000-0000-4000-8000-000000000001");
        private static readonly Guid UnitId = new Guid("50000000-0000-4000-8000-000000000001");
        private WebApplication _server;
        private AutoVuClient _client;
        private AutoVuTestApp _app;

        public async Task InitializeAsync()
        {
            FormsPlatform.Init();
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { AutoVuFeaturesEnabled = true }));
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = AutoVuTestApp.Start(_client);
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
        /// A reads report answer row: the columns the report result reads by position.
        /// </summary>
        private static JArray ReadRow(Guid id, string plate, DateTime timestampUtc)
        {
            var row = new JArray(Enumerable.Range(0, 42).Select(_ => (object)"").ToArray());
            row[0] = id.ToString();
            row[2] = UnitId.ToString();
            row[9] = timestampUtc.ToString("o");
            row[13] = plate;
            return row;
        }

        [Fact]
        public async Task TheReportListsTheReadsByDayNewestFirstForTheFilteredPlates()
        {
            var day = DateTime.Today.AddHours(12).ToUniversalTime();
            var answer = new JObject
            {
                ["Successful"] = true,
                ["LastResult"] = true,
                ["EntityLookup"] = new JObject { [UnitId.ToString()] = "Gate plate reader" },
                ["Results"] = new JArray(new JObject
                {
                    ["Rows"] = new JArray(ReadRow(Guid.NewGuid(), "ABC123", day.AddDays(-1)),
                                          ReadRow(Guid.NewGuid(), "ABC124", day),
                                          ReadRow(Guid.NewGuid(), "XYZ999", day.AddHours(-1))),
                }),
            };
            BaseReport sent = null;
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.SetupGet(c => c.IsLoggedOn).Returns(true);
            client.Setup(c => c.QueryAsync<LprReadReportResult>(It.IsAny<BaseReport>(), It.IsAny<CancellationToken?>()))
                  .Callback((BaseReport report, CancellationToken? _) => sent = report)
                  .ReturnsAsync(new LprReadReportResult(answer));
            var sessionData = new Mock<ISessionData>();
            sessionData.Setup(s => s.Load(It.IsAny<Guid>(), It.IsAny<PlateFilter>()))
                       .Returns(new PlateFilter { PlateReportType = PlateReportType.Read, QueriedPlate = "ABC;XYZ" });
            sessionData.Setup(s => s.Load(It.IsAny<Guid>(), It.IsAny<TimeFilter>()))
                       .Returns((Guid _, TimeFilter filter) => filter);
            var viewModel = new PlateReportPageViewModel(client.Object, Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>(), sessionData.Object);

            await viewModel.InitializeAsync(null);
            for (int i = 0; i < 100 && viewModel.ResultsCount == 0; i++)
                await Task.Delay(100);

            var report = Assert.IsType<ReadReport>(sent);
            Assert.Equal(new[] { "ABC", "XYZ" }, report.Plates);
            Assert.True(report.PartialMatchPlates);
            var groups = viewModel.Results.Cast<PlateResultItemGroup>().ToList();
            Assert.Equal(new[] { day.ToLocalTime().Date, day.AddDays(-1).ToLocalTime().Date }, groups.Select(g => g.Header));
            Assert.Equal(new[] { "ABC124", "XYZ999" }, groups[0].Select(x => x.Plate));
            Assert.Equal("Gate plate reader", groups[1].Single().UnitName);
            Assert.Equal(3, viewModel.ResultsCount);
        }

        [Fact]
        public async Task HitDetailsShowTheRuleOfTheHit()
        {
            var hit = new LprHitReportResult.Hit { HitId = Guid.NewGuid(), LprRuleId = HotlistId, HitType = (int)HitType.Hotlist, Read1Plate = "ABC123", Read1TimestampUtc = DateTime.UtcNow };
            var viewModel = new HitDetailsPageViewModel(_client, Mock.Of<INavigationService>(), null, Mock.Of<IToastMessageService>());

            viewModel.PlateHit = new PlateHit(new PlateResultItem(hit, "", "Gate plate reader"));
            for (int i = 0; i < 100 && viewModel.RuleName == null; i++)
                await Task.Delay(100);

            Assert.Equal("Stolen vehicles", viewModel.RuleName);
            Assert.Equal(Xamarin.Forms.Color.FromHex("#FFFF0000"), viewModel.RuleColor);
        }
        [Fact]
        public async Task ANewWantedPlateIsAddedToTheHotListOnceItsNumberIsGiven()
        {
            var viewModel = new NewWantedPageViewModel(_client, Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>());
            for (int i = 0; i < 100 && (viewModel.Attributes == null || viewModel.Attributes.Count == 0); i++)
                await Task.Delay(100);
            var plateNumber = viewModel.Attributes.OfType<EntryRow>().First(x => ((NewWantedPageViewModel.IAttributeRow)x).Key == "PlateNumber");

            Assert.False(((ICommand)viewModel.AddCommand).CanExecute(null));
            plateNumber.Value = "ABC123";
            Assert.True(((ICommand)viewModel.AddCommand).CanExecute(null));
            viewModel.AddCommand.Execute();

            var store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            JsonNode plates = null;
            for (int i = 0; i < 100 && plates == null; i++)
            {
                await Task.Delay(100);
                plates = store.Get(HotlistId)["Plates"];
            }
            Assert.Equal("ABC123", (string)Assert.Single(plates.AsArray())["PlateNumber"]);
        }
    }
}
