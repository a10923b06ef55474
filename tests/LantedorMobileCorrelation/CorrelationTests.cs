/*
 * Runs the correlation module against the in-process server program, with its gunshot data,
 * incidents and gunshot report. InitializeAsync starts Forms, the server and an AutoVu client
 * signed on as admin, then loads the modules. Each test reaches the services through _app.Services
 * or builds view models and views with mocked navigation and toasts. The correlation service loads
 * in the background, so tests poll IsReady, IsLoading or IsRefreshing a bounded number of times
 * before they assert. DetailsAsync and RowAsync give the datum viewer of shot-1 and one of its
 * field rows, the starting point for the viewer tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Correlation.Components;
using Lantedor.Mobile.Correlation.Components.Widgets;
using Lantedor.Mobile.Correlation.Components.Widgets.ViewModels;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Correlation.Maps;
using Lantedor.Mobile.Correlation.Controls;
using Lantedor.Mobile.Correlation.Controls.ViewModels;
using Lantedor.Mobile.Correlation.Controls.Views;
using Lantedor.Mobile.Interfaces.Data;
using Lantedor.Mobile.Windows.Controls;
using Lantedor.Mobile.Windows.Controls.Controls;
using Lantedor.Mobile.Correlation.Pages;
using Lantedor.Mobile.Correlation.Pages.ViewModels;
using Lantedor.Mobile.Correlation.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.Enums;
using Lantedor.Plugins.Correlation.Models;
using Lantedor.Tests.AutoVu;
using Lantedor.Tests.MobileCore;
using Lantedor.Tests.Workspace;
using Lantedor.Workspace;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.Components.Widgets;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Moq;
using Plugin.Clipboard;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using ZXing;

namespace Lantedor.Tests.Correlation
{
    /// <summary>
    /// The correlation module loaded against the server stand-in, signed on as the administrator,
    /// with its feature switched on. The stand-in's gunshot detection role holds three gunshots:
    /// shot-1 ten minutes ago, shot-2 closed, shot-3 ten hours ago; and for the gunshot report,
    /// gunshot 1002 ten minutes ago, 1003 archived twenty minutes ago, 1001 ten hours ago.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class CorrelationTests : IAsyncLifetime
    {
        /// <summary>
        /// The gunshot detection role and the gunshot data type whose datum keys the tests query.
        /// </summary>
        private static readonly Guid Role = new Guid("90000000-0000-4000-8000-000000000001");
        private static readonly Guid Gunshot = new Guid("91000000-0000-4000-8000-000000000001");
        private WebApplication _server;
        private AutoVuClient _client;
        private CorrelationTestApp _app;

        public async Task InitializeAsync()
        {
            // Forms must be installed before any page, binding or view is built, the ones the
            // module load creates included.
            FormsPlatform.Init();
            _server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await _server.StartAsync();
            _client = new AutoVuClient(WorkspaceTestApp.Licence(new { }));
            // The logon is cancelled if it takes longer than 20 seconds.
            await _client.LogonAsync(new MobileBasicLogonInfo(_server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
            _app = CorrelationTestApp.Start(_client);
            // The workspace's modules register the correlation components and services the tests
            // resolve afterwards.
            await ((MobileWorkspace)_app.Workspace).LoadModulesAsync();
        }

        public async Task DisposeAsync()
        {
            // The client is disposed before the server stops, so no request is left to a stopped
            // server.
            _client.Dispose();
            await _server.StopAsync();
            await _server.DisposeAsync();
        }

        [Fact]
        public async Task ADatumsDetailsAreBuiltFromItsReportAnswerAndItsDescriptor()
        {
            Assert.Contains(_app.Workspace.Components.Get<IWidgetBuilder>(), x => x is DatumWidgetBuilder);
            var correlation = _app.Services.Resolve<ICorrelationService>();
            // Waits up to 100 times 100 ms, 10 seconds in all, for the service to finish loading.
            for (int i = 0; i < 100 && !correlation.IsReady; i++)
                await Task.Delay(100);
            // The closed gunshot is left out by its state, the old one by the time range.
            var active = Assert.Single(correlation.ActiveDatums);
            Assert.Equal("shot-1", active.InitialDatum.SourceId);
            Assert.Equal(StateBehavior.None, active.Behavior);
            // The icon background is compared as a System.Drawing colour parsed from the HTML
            // form.
            Assert.Equal(System.Drawing.ColorTranslator.FromHtml("#C81E1E"), _app.Services.Resolve<IDatumFormattingService>().GetIcon(active.InitialDatum).Background);

            var viewer = await DetailsAsync(correlation);
            Assert.Equal("3 rounds fired", viewer.Title);
            Assert.Equal("1 Lobby street", viewer.Description);
            // The detail fields come in this order; the indexes used below depend on it: 1 Camera,
            // 3 Report, 4 Snapshot, 5 Recording.
            Assert.Equal(new[] { "Rounds", "Camera", "Address", "Report", "Snapshot", "Recording" }, viewer.Values.Select(x => x.Header));
            Assert.Equal(new Guid("c0000000-0000-4000-8000-000000000001"), viewer.Values[1].Value);
            Assert.Equal("shot-1", viewer.Values[3].Value);
            // The snapshot is the datum's extended information, asked of the server afterwards.
            for (int i = 0; i < 100 && viewer.Values[4].IsLoading; i++)
                await Task.Delay(50);
            Assert.IsType<StreamImageSource>(viewer.Values[4].Value);
        }

        [Fact]
        public async Task AStateIgnoredAloneLeavesItsDataOutOfTheActiveOnes()
        {
            var store = _server.Services.GetRequiredService<global::Server.EntityStore>();
            // The stored node is cloned because a JSON node that already has a parent cannot be
            // put into another object; the changed copy replaces the DataTypes property.
            var types = store.Get(Role)["DataTypes"].DeepClone().AsArray();
            // The behaviours are set per state, and only the second is Ignore.
            types[0]["StateManagement"]["StateBehaviors"] = new JsonArray("None", "Ignore", "None");
            store.Change(Role, new JsonObject { ["DataTypes"] = types });

            // A new service built after the change reads the updated configuration, unlike the one
            // already loaded in the app; the using disposes it at the end of the test.
            using var correlation = new CorrelationService(_client, Mock.Of<IEventService>(), Mock.Of<IMapService>(), Mock.Of<IToastMessageService>(), Mock.Of<IQrScanningService>());
            for (int i = 0; i < 100 && !correlation.IsReady; i++)
                await Task.Delay(100);

            Assert.Equal("shot-1", Assert.Single(correlation.ActiveDatums).InitialDatum.SourceId);
        }

        /// <summary>
        /// A datum's details list the data around it by type, with how many of each.
        /// </summary>
        [Fact]
        public async Task ADatumsDetailsListItsRelatedDataByTypeWithTheirCount()
        {
            var correlation = _app.Services.Resolve<ICorrelationService>();
            // Here the viewer is given as MainModel, so the page lists the related data instead of
            // sub-models.
            var page = new DatumDetailsPageViewModel(_app.Services, correlation, _app.Services.Resolve<IDatumFormattingService>(),
                Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>());
            await page.InitializeAsync(new Lantedor.Mobile.Correlation.Pages.Pages.DatumDetails.Parameters { MainModel = await DetailsAsync(correlation) });
            for (int i = 0; i < 100 && page.Values.Count == 0; i++)
                await Task.Delay(50);

            var view = new Lantedor.Mobile.Correlation.Pages.Views.DatumDetailsPage { BindingContext = page };
            // Finds the layout whose ItemsSource is the page's Values list itself, by reference.
            var related = Descendants(view).OfType<ItemsControlStackLayout>().Single(x => x.ItemsSource == page.Values);

            var row = (Layout<View>)Assert.Single(related.Items);
            // A single row, with the data type name and its count as its label texts.
            Assert.Equal(new[] { "Gunshot", "3" }, row.Children.OfType<Label>().Select(x => x.Text));
        }

        /// <summary>
        /// Walks the logical tree depth first, each parent before its children, leaving out the
        /// element it starts from.
        /// </summary>
        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(x => new[] { x }.Concat(Descendants(x)));

        /// <summary>
        /// The widget opens a datum's details modally, as their Done closes them.
        /// </summary>
        [Fact]
        public async Task ADatumsDetailsOpenModallyAsTheirDoneClosesThem()
        {
            var correlation = _app.Services.Resolve<ICorrelationService>();
            var datum = Assert.Single(await correlation.QueryAsync(new List<DatumKey> { new DatumKey(Role, Gunshot, "shot-1") }));
            var navigation = new Mock<INavigationService>();
            // SupportDetails lets the widget's action open the details page.
            var widget = new DatumWidgetViewModel(_app.Services, _client, _app.Services.Resolve<IDatumFormattingService>(), navigation.Object,
                Mock.Of<IToastMessageService>(), Mock.Of<IPageDialogService>(), null) { SupportDetails = true, Datum = datum };
            var details = new DatumDetailsPageViewModel(_app.Services, correlation, _app.Services.Resolve<IDatumFormattingService>(),
                navigation.Object, Mock.Of<IToastMessageService>());

            // Both actions run against the same mocked navigation, so one mock records the opening
            // and the closing.
            widget.ExecuteAction();
            details.GoBackCommand.Execute();

            // The third argument true asks for a modal page.
            navigation.Verify(n => n.NavigateAsync(It.Is<string>(x => x.EndsWith(Lantedor.Mobile.Correlation.Pages.Pages.DatumDetails.Id)), It.IsAny<NavigationParameters>(), true, It.IsAny<bool>()));
            navigation.Verify(n => n.GoBackAsync(null, true, It.IsAny<bool>()));
        }

        /// <summary>
        /// The viewer of shot-1 on the datum details page, the datum read by its key.
        /// </summary>
        private async Task<DatumViewerViewModel> DetailsAsync(ICorrelationService correlation)
        {
            // The datum's fields come from its type's registration, which loads with the service.
            for (int i = 0; i < 100 && !correlation.IsReady; i++)
                await Task.Delay(100);
            // The datum is read by its role, type and source id, and exactly one must come back.
            var datum = Assert.Single(await correlation.QueryAsync(new List<DatumKey> { new DatumKey(Role, Gunshot, "shot-1") }));
            var page = new DatumDetailsPageViewModel(_app.Services, correlation, _app.Services.Resolve<IDatumFormattingService>(),
                Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>());

            // Given as SubModels, the page builds one viewer per datum. The wait below ends when
            // SubModels is set.
            await page.InitializeAsync(new Lantedor.Mobile.Correlation.Pages.Pages.DatumDetails.Parameters { SubModels = new[] { datum } });
            for (int i = 0; i < 100 && page.SubModels == null; i++)
                await Task.Delay(50);
            return Assert.IsType<DatumViewerViewModel>(Assert.Single(page.SubModels));
        }

        /// <summary>
        /// The row of the field of that header in the datum viewer of shot-1.
        /// </summary>
        private async Task<Grid> RowAsync(string header)
        {
            var view = new DatumViewer { BindingContext = await DetailsAsync(_app.Services.Resolve<ICorrelationService>()) };
            // The viewer's content is a grid whose third child is the field list, and each item in
            // it is a row grid bound to one FieldValue.
            var rows = ((ItemsControlStackLayout)((Grid)view.Content).Children[2]).Items;
            // Single fails if no row, or more than one, has that header.
            return (Grid)rows.Single(x => ((FieldValue)x.BindingContext).Header == header);
        }

        [Fact]
        public async Task TappingACopyFieldOfTheDatumViewerPutsItsValueOnTheClipboard()
        {
            var button = (await RowAsync("Address")).Children.OfType<HyperlinkButton>().Single();

            // The command is run with the button's own parameter, as a tap would run it.
            button.Command.Execute(button.CommandParameter);

            Assert.Equal("1 Lobby street", CrossClipboard.Current.GetText());
        }

        [Fact]
        public async Task ABarcodeFieldOfTheDatumViewerIsShownAsAReadableQrCode()
        {
            var barcode = (await RowAsync("Report")).Children.OfType<Grid>().Single().Children.OfType<FieldBarcode>().Single();

            var source = Assert.IsType<StreamImageSource>(barcode.Source);
            using var stream = await source.Stream(CancellationToken.None);
            // The image is decoded and copied to RGBA8888, so its bytes match the RGBA32 format,
            // four bytes a pixel, that ZXing reads.
            using var bitmap = SKBitmap.Decode(stream).Copy(SKColorType.Rgba8888);
            var luminance = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
            var read = new BarcodeReaderGeneric().Decode(luminance);

            // The QR code must decode to the report field's value.
            Assert.Equal("shot-1", read?.Text);
            // The requested width equals the bitmap's pixel width, so the code is shown at its own
            // size.
            Assert.Equal(bitmap.Width, barcode.WidthRequest);
        }

        [Fact]
        public async Task ThePlayButtonOfARecordingPlaysItsDataThroughThePhonesSpeaker()
        {
            var speaker = new Mock<IAudioService>();
            // The mocked speaker is registered with the dependency service before the viewer is
            // built, so the play command finds it.
            Xamarin.Forms.DependencyService.RegisterSingleton(speaker.Object);
            var viewer = await DetailsAsync(_app.Services.Resolve<ICorrelationService>());
            // The recording is the datum's extended information, asked of the server afterwards.
            for (int i = 0; i < 100 && viewer.Values[5].IsLoading; i++)
                await Task.Delay(50);
            // The same row lookup as RowAsync, but on the viewer whose recording has finished
            // loading.
            var rows = ((ItemsControlStackLayout)((Grid)new DatumViewer { BindingContext = viewer }.Content).Children[2]).Items;
            var play = ((Grid)rows.Single(x => ((FieldValue)x.BindingContext).Header == "Recording")).Children.OfType<IconLabelButton>().Single();

            play.Command.Execute(play.CommandParameter);

            // The bytes passed in must start with the four ASCII letters RIFF, the signature of a
            // RIFF container such as WAV.
            speaker.Verify(x => x.Init(It.Is<byte[]>(raw => System.Text.Encoding.ASCII.GetString(raw, 0, 4) == "RIFF")));
            speaker.Verify(x => x.Play());
        }

        [Fact]
        public async Task AnIncidentCreatedOnTheMapIsTitledNearTheNearestAddress()
        {
            // The geocoder from the Android host names the address nearest to a coordinate.
            Xamarin.Forms.DependencyService.Register<IPlatformGeocoder, global::AndroidHost.PlatformGeocoder>();
            var navigation = new Mock<INavigationService>();
            var service = new IncidentService(_client, navigation.Object, Mock.Of<IDeviceLocation>(), null, Mock.Of<IToastMessageService>());

            // The incident is created from a map coordinate only, so its title comes from the
            // geocoder.
            await service.CreateIncident(new GeoCoordinate(45.5013, -73.5663));

            // Expects navigation to the create-incident page with a title ending in " near " and
            // the geocoder's address.
            navigation.Verify(x => x.NavigateAsync(Lantedor.Mobile.Correlation.Pages.Pages.CreateIncident.Id,
                It.Is<Lantedor.Mobile.Correlation.Pages.Pages.CreateIncident.Parameters>(p => p.Title.EndsWith(" near 12 Dock road")), null, true));
        }

        [Fact]
        public async Task TheGunshotReportListsTheServersGunshotsNewestFirst()
        {
            // Pages are reached by their descriptor's UniqueId in braces and upper case, as the
            // "B" format writes it.
            string id = _app.Workspace.Pages.OfType<GunshotReportPageDescriptor>().Single().UniqueId.ToString("B").ToUpper();
            Assert.True((await _app.RootNavigation.NavigateAsync("/NavigationPage/" + id)).Success);
            var viewModel = Assert.IsType<GunshotReportPageViewModel>(((NavigationPage)_app.MainPage).CurrentPage.BindingContext);
            for (int i = 0; i < 100 && viewModel.IsRefreshing; i++)
                await Task.Delay(100);

            // The archived gunshot 1003 is asked for too.
            var gunshots = viewModel.Results.Cast<IGunshot>().ToList();
            // Newest first by time: 10 minutes ago, then 20 minutes, then 10 hours.
            Assert.Equal(new[] { "Gunshot 1002", "Gunshot 1003", "Gunshot 1001" }, gunshots.Select(x => x.Name));
            Assert.Equal(3, gunshots[0].RoundsCount);
            Assert.Equal(Role, gunshots[0].SourceRole);
        }

        [Fact]
        public async Task TheIncidentsOfTheServerAreOnTheMap()
        {
            var incidents = await IncidentsOnTheMapAsync();

            Assert.Equal(new[] { "Unattended bag", "Fire alarm test" }, incidents.Select(x => x.Incident.Title));
            Assert.Equal(new Guid("60000000-0000-4000-8000-000000000001"), incidents[0].GuidValue);
            Assert.Equal((45.5017, -73.5673), (incidents[0].Latitude, incidents[0].Longitude));
        }

        [Fact]
        public async Task ACreatedIncidentIsKeptWithItsFieldsAndOneWithoutTitleIsRefused()
        {
            var service = _app.Services.Resolve<IIncidentService>();
            var reference = Guid.NewGuid();

            // The reference is passed twice, and only one copy is expected in the stored entity.
            var id = await service.CreateIncident(new GeoCoordinate(45.502, -73.5675), "Shots fired", "Two shots heard", DateTime.UtcNow, new[] { reference, reference }, false);

            var stored = _server.Services.GetRequiredService<global::Server.EntityStore>().Get(id);
            Assert.Equal(new[] { reference.ToString() }, stored["References"].AsArray().Select(x => (string)x));
            var incident = Assert.Single(await IncidentsOnTheMapAsync(), x => x.GuidValue == id);
            Assert.Equal(("Shots fired", "Two shots heard", 45.502, -73.5675), (incident.Incident.Title, incident.Incident.Note, incident.Latitude, incident.Longitude));
            // An empty title is refused, and Guid.Empty is returned instead of an id.
            Assert.Equal(Guid.Empty, await service.CreateIncident(new GeoCoordinate(45.5, -73.6), "", "", DateTime.UtcNow, null, false));
        }

        [Fact]
        public async Task IncidentsTheServerDidNotGiveAreAskedForAgainOnTheNextQuery()
        {
            // Nothing is set up on the mocked client, so its report queries give no incidents; the
            // test expects the next query to ask the server again instead of keeping the empty
            // answer.
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            var provider = new IncidentMapObjectProvider(_app.Workspace, client.Object, Mock.Of<IAllowedEntityTypeService>());
            var context = new MapObjectProviderContext(Guid.Empty, Guid.Empty, null);

            await provider.QueryAsync(context);
            await provider.QueryAsync(context);

            // Exactly two report queries, one per QueryAsync call.
            client.Verify(c => c.QueryAsync<Lantedor.Sdk.Rest.Client.Client.Reports.IncidentReportResult>(
                It.IsAny<Lantedor.Sdk.Rest.Client.Client.Reports.BaseReport>(), It.IsAny<CancellationToken?>()), Times.Exactly(2));
        }

        private async Task<List<IncidentMapObject>> IncidentsOnTheMapAsync()
        {
            // The provider is the one the module registered in the workspace, and exactly one of
            // that type must be there.
            var provider = _app.Workspace.Components.Get<IMapObjectProvider>().OfType<IncidentMapObjectProvider>().Single();
            return (await provider.QueryAsync(new MapObjectProviderContext(Guid.Empty, Guid.Empty, null))).Cast<IncidentMapObject>().ToList();
        }
    }
}
