using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Client;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Correlation.Controls;
using Lantedor.Mobile.Correlation.Pages.ViewModels;
using Lantedor.Mobile.Correlation.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Plugins.Correlation.Models;
using Newtonsoft.Json.Linq;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Components.Maps;
using Lantedor.Workspace.SecurityCenterClient;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Moq;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;
using ZXing;

namespace Lantedor.Tests.Correlation
{
    public class CorrelationTests
    {
        [Fact]
        public async Task DatumIsBuiltFromTheCorrelationReportAnswer()
        {
            FormsPlatform.Init();
            var role = Guid.NewGuid();
            var type = Guid.NewGuid();
            CustomReport sent = null;
            // The report's answer as the server sends it: one row of the datum's columns.
            var row = JObject.FromObject(new { SourceId = "shot-7", Type = type, Role = role, Timestamp = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), Latitude = 45.5, Longitude = -73.6, Parameters = "{\"Rounds\":\"3\"}" });
            var answer = new CustomReportResult(new JObject { ["Successful"] = true, ["LastResult"] = true, ["Results"] = new JArray(new JObject { ["Rows"] = new JArray(row) }) });
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(x => x.QueryAsync<CustomReportResult>(It.IsAny<BaseReport>(), It.IsAny<CancellationToken?>()))
                  .Callback<BaseReport, CancellationToken?>((report, _) => sent = (CustomReport)report)
                  .ReturnsAsync(answer);
            var service = new CorrelationService(client.Object, Mock.Of<IEventService>(), Mock.Of<IMapService>(), Mock.Of<IToastMessageService>(), Mock.Of<IQrScanningService>());

            var datum = Assert.Single(await service.QueryAsync(new System.Collections.Generic.List<DatumKey> { new DatumKey(role, type, "shot-7") }));

            Assert.Equal(new Guid("2de4b922-89c0-4f64-9697-8197236c419c"), sent.CustomReportId);
            Assert.Contains("shot-7", sent.FilterData);
            Assert.Equal(new DatumKey(role, type, "shot-7"), new DatumKey(datum));
            Assert.Equal(45.5, datum.Location.Latitude);
            Assert.Equal("3", datum.AdditionalParameters["Rounds"]);
        }

        [Fact]
        public async Task BarcodeFieldIsRenderedAsAReadableQrCode()
        {
            FormsPlatform.Init();
            var barcode = new FieldBarcode { Barcode = "DATUM-4711" };

            var source = Assert.IsType<StreamImageSource>(barcode.Source);
            using var stream = await source.Stream(CancellationToken.None);
            using var bitmap = SKBitmap.Decode(stream).Copy(SKColorType.Rgba8888);
            var luminance = new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.RGBA32);
            var read = new BarcodeReaderGeneric().Decode(luminance);

            Assert.Equal("DATUM-4711", read?.Text);
            Assert.Equal(bitmap.Width, barcode.WidthRequest);
        }

        [Fact]
        public async Task GunshotReportAsksForTheGunshotCustomReport()
        {
            FormsPlatform.Init();
            CustomReport sent = null;
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.SetupGet(x => x.IsLoggedOn).Returns(true);
            client.Setup(x => x.QueryAsync<CustomReportResult>(It.IsAny<BaseReport>(), It.IsAny<CancellationToken?>()))
                  .Callback<BaseReport, CancellationToken?>((report, _) => sent = (CustomReport)report)
                  .ReturnsAsync(new CustomReportResult());
            var viewModel = new GunshotReportPageViewModel(Mock.Of<INavigationService>(), client.Object);

            await viewModel.OnNavigatedTo(null);
            for (int i = 0; i < 100 && viewModel.IsRefreshing; i++)
                await Task.Delay(20);

            Assert.NotNull(sent);
            Assert.Equal(new Guid("86598872-97EF-412C-87AD-03BCB338DEB2"), sent.CustomReportId);
            Assert.Contains("<IncludeArchived>true</IncludeArchived>", sent.FilterData);
            Assert.False(viewModel.IsRefreshing);
            Assert.Empty(viewModel.Results);
        }

        [Fact]
        public async Task CreatingAnIncidentSendsItsFields()
        {
            FormsPlatform.Init();
            var incidentId = Guid.NewGuid();
            var posted = new ConcurrentQueue<string>();
            var entities = Path.Combine(AppContext.BaseDirectory, "entities.json");
            var server = global::Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--entities", entities });
            server.MapPost("/{**path}", async (HttpContext context, string path) =>
            {
                posted.Enqueue(path + " " + await new StreamReader(context.Request.Body).ReadToEndAsync());
                return Results.Json(new { id = incidentId }, statusCode: 201);
            });
            await server.StartAsync();
            var client = new WorkspaceSecurityCenterClient(new MobileClient.MobileRegistrationInfo("device-1", "Test phone", "14", "1.0", "Model", "Maker"));
            try
            {
                await client.LogonAsync(new MobileBasicLogonInfo(server.Urls.First(), "admin", "admin"), new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);
                var toasts = new Mock<IToastMessageService>();
                var service = new IncidentService(client, Mock.Of<INavigationService>(), Mock.Of<IDeviceLocation>(), Mock.Of<IMapService>(), toasts.Object);
                var reference = Guid.NewGuid();

                var id = await service.CreateIncident(new GeoCoordinate(45.5, -73.6), "Shots fired", "Two shots heard", DateTime.UtcNow, new[] { reference, reference }, false);

                Assert.Equal(incidentId, id);
                var body = Assert.Single(posted, x => x.Contains("Shots fired"));
                Assert.Contains("incident", body, StringComparison.OrdinalIgnoreCase);
                Assert.Contains("Two shots heard", body);
                Assert.Contains("45.5", body);
                Assert.Contains(reference.ToString(), body);
                toasts.Verify(x => x.DisplayLongToast(It.IsAny<string>()), Times.Once);
            }
            finally
            {
                client.Dispose();
                await server.StopAsync();
                await server.DisposeAsync();
            }
        }
    }
}
