/*
 * Checks that the camera events report page builds its server query from the filter it reads from
 * session data, and then lists the rows the server answers. A session double hands back its
 * filter, and a mocked client records the report it is asked to run and answers one event row for
 * the filtered camera. The test polls the page until results appear, then checks both the query
 * that was sent and the item that was listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core.Navigation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video;
using Lantedor.Mobile.Video.Converters;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Pages;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Mobile.Windows.Controls.Services;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Reports;
using Lantedor.Tests.MobileCore;
using Lantedor.Workspace.Services;
using Moq;
using Newtonsoft.Json.Linq;
using Prism.DryIoc;
using Xunit;

namespace Lantedor.Tests.Video
{
    /// <summary>
    /// The camera events report asking the server for the events its filter names and listing them.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class CameraEventsReportTests
    {
        /// <summary>
        /// Session data holding one filter. Load returns it for any id whenever it is of the
        /// requested type, and the caller's default otherwise. Save discards what it is given, so
        /// the filter stays the one the test set.
        /// </summary>
        internal sealed class Session : ISessionData
        {
            public CameraEventsFilter Filter { get; set; }

            public T Load<T>(Guid id, T defaultValue) => Filter is T filter ? filter : defaultValue;

            public void Save<T>(Guid id, T value)
            {
            }
        }

        /// <summary>
        /// An empty parameter set for OnNavigatedTo, so the cameras in the query must come from the
        /// session's filter.
        /// </summary>
        internal sealed class Arrival : NavigationParameters
        {
        }

        [Fact]
        public async Task TheReportListsTheEventsOfTheFilter()
        {
            var app = CoreTestApp.Start();
            var cameraId = Guid.NewGuid();
            var eventTime = DateTime.UtcNow.AddMinutes(-5);
            // Set by the query callback. It stays null if no camera event report is ever queried.
            CameraEventReport asked = null;
            var client = new Mock<IWorkspaceSecurityCenterClient>();
            client.Setup(c => c.IsLoggedOn).Returns(true);
            client.Setup(c => c.IdentityClaims).Returns(new SecurityCenterClient.TokenIdentityClaims());
            // Answers any report query. Each call overwrites asked, and the type test leaves it
            // null for a report of another type.
            client.Setup(c => c.QueryAsync<BookmarkReportResult>(It.IsAny<BaseReport>(), It.IsAny<CancellationToken?>()))
                .Returns((BaseReport report, CancellationToken? token) =>
                {
                    asked = report as CameraEventReport;
                    // One row carrying the filtered camera's id, the event time and the event type
                    // that the asserts read back. The other cells hold zeros, empty strings and
                    // empty guids.
                    var row = new JArray(cameraId, Guid.Empty, eventTime, "UTC", "CameraMotionOn", 0, 0, "", "", 0, Guid.Empty, Guid.Empty, Guid.Empty, Guid.Empty, 0);
                    // The answer is marked successful and last, and it has an entity lookup keyed
                    // by the camera id's string form.
                    var body = new JObject
                    {
                        ["Successful"] = true,
                        ["LastResult"] = true,
                        ["EntityLookup"] = new JObject { [cameraId.ToString()] = "Lobby" },
                        ["Results"] = new JArray(new JObject { ["Rows"] = new JArray { row } }),
                    };
                    return Task.FromResult(new BookmarkReportResult(body));
                });
            // Replaces any client already registered in the test app's container, so anything that
            // resolves the client gets this mock.
            app.Services.GetContainer().RegisterInstance(client.Object, IfAlreadyRegistered.Replace);
            var session = new Session
            {
                Filter = new CameraEventsFilter { SelectedCameras = new List<Guid> { cameraId }, CameraEventTypeFilters = new List<CameraEventTypeFilter> { CameraEventTypeFilter.Motion } }
            };

            // Built directly with the mocked client and the session. The remaining services are
            // empty mocks.
            var page = new CameraEventsReportPageViewModel(Mock.Of<INavigationService>(), client.Object, Mock.Of<IThumbnailManager>(),
                Mock.Of<IToastMessageService>(), Mock.Of<ITimeFormatService>(), session);
            await page.OnNavigatedTo(new Arrival());
            // Results can arrive after OnNavigatedTo returns, so the test polls every 50 ms for at
            // most 100 tries, about five seconds, and then asserts on whatever it has.
            for (int i = 0; i < 100 && page.ResultsCount == 0; i++)
            {
                await Task.Delay(50);
            }

            Assert.NotNull(asked);
            Assert.Equal(new[] { cameraId }, asked.Cameras);
            // The expected event list is whatever the converter makes of the Motion filter, so the
            // test does not fix the event names itself.
            Assert.Equal(new CameraEventTypeToEventTypeListConverter().Convert(CameraEventTypeFilter.Motion), asked.Events);
            // Results are grouped. Flattening the groups must give exactly one item, the row
            // answered above.
            var item = Assert.Single(page.Results.Cast<CameraEventResultItemGroup>().SelectMany(group => group));
            Assert.Equal(cameraId, item.CameraId);
            Assert.Equal("CameraMotionOn", item.EventType);
        }
    }
}
