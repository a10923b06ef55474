/*
 * Two tests. The first runs a local HTTP listener, logs a real client on to it, and checks the
 * bookmark POST produced by the page's send command for a camera entity built from that client.
 * The second builds the player controls view and checks that an extra option shown as a control
 * becomes a visible button that runs its command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DryIoc;
using Lantedor.Mobile.Core.Commands;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Mobile.Video.Controls.ViewModels;
using Lantedor.Mobile.Video.Controls.Views;
using Lantedor.Mobile.Video.Data;
using Lantedor.Mobile.Video.Interfaces.Models;
using Lantedor.Mobile.Video.Interfaces.ViewModels;
using Lantedor.Mobile.Video.Models;
using Lantedor.Mobile.Video.Pages.ViewModels;
using Lantedor.Sdk.Rest.Client.Client;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Sdk.Rest.Client.Standard.Connection;
using Lantedor.Tests.MobileCore;
using Lantedor.Mobile.Windows.Controls.Services;
using Moq;
using Newtonsoft.Json.Linq;
using Prism.DryIoc;
using Xamarin.Forms;
using Xunit;
using VideoPages = Lantedor.Mobile.Video.Pages.Pages;

namespace Lantedor.Tests.Video
{
    /// <summary>
    /// The add bookmark page sending its text to the server for each camera it was opened on, and
    /// the player controls offering it as a button while the video is live.
    /// </summary>
    [Collection(nameof(ApplicationBaseTests))]
    public sealed class BookmarkTests
    {
        [Fact]
        public async Task ABookmarkIsAddedToTheCameraAtTheTimeGiven()
        {
            CoreTestApp.Start();
            var cameraId = Guid.NewGuid();
            var time = new DateTime(2026, 3, 1, 10, 30, 0, DateTimeKind.Utc);
            var posted = new TaskCompletionSource<(string Path, JObject Body)>();
            // Binding to port 0 makes the system pick a free port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url + "/");
                listener.Start();
                // Answers every request with an empty JSON object so logon and any other calls
                // complete, and records the path and body of the first POST; TrySetResult ignores
                // later ones.
                _ = Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        // When the using block disposes the listener, GetContextAsync throws and
                        // the loop ends.
                        try { context = await listener.GetContextAsync(); }
                        catch (Exception) { return; }
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        if (context.Request.HttpMethod == "POST")
                        {
                            posted.TrySetResult((context.Request.Url.AbsolutePath, JObject.Parse(body)));
                        }
                        byte[] reply = Encoding.UTF8.GetBytes("{}");
                        context.Response.ContentType = "application/json";
                        context.Response.OutputStream.Write(reply, 0, reply.Length);
                        context.Response.Close();
                    }
                });

                var client = new SecurityCenterClient { ConnectStreamer = false };
                await client.LogonAsync(new BasicLogonInfo(url, "admin", "secret"), CancellationToken.None);
                var camera = client.CreateLocalEntity<CameraEntity>(cameraId);

                // The page's own client is a bare mock, so the POST the test waits for can only
                // reach the listener through the client the camera entity came from.
                var page = new AddBookmarkPageViewModel(Mock.Of<INavigationService>(), Mock.Of<IToastMessageService>(), Mock.Of<IWorkspaceSecurityCenterClient>());
                await page.OnNavigatedTo(new VideoPages.AddBookmark.Parameters { Cameras = new List<CameraEntity> { camera }, CurrentTime = time });
                page.Message = "Door:open";
                page.SendCommand.Execute();

                // The command runs without being awaited, so the test waits on the recorded
                // request and fails with a timeout after ten seconds if none arrives.
                var request = await posted.Task.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.Contains(cameraId.ToString(), request.Path, StringComparison.OrdinalIgnoreCase);
                Assert.EndsWith("AddBookmark", request.Path);
                // The colon in the message is expected to come back as a hyphen.
                Assert.Equal("Door-open", (string)request.Body["Description"]);
                // ToUniversalTime normalizes whatever kind the parsed date has before comparing it
                // with the UTC time given.
                Assert.Equal(time, ((DateTime)request.Body["Timestamp"]).ToUniversalTime());
            }
        }

        [Fact]
        public void AnOptionShownAsAControlIsAButtonOnThePlayerControls()
        {
            // The player pages show the add bookmark option as a control while the video is live.
            var app = CoreTestApp.Start();
            // Replace overrides any model already registered in the shared container, so this test
            // gets a fresh controls model.
            app.Services.GetContainer().RegisterInstance<IVideoPlayerControlsModel>(new VideoPlayerControlsModel(), IfAlreadyRegistered.Replace);
            var controlsViewModel = new VideoPlayerControlsViewModel(Mock.Of<INavigationService>(), Mock.Of<IPageDialogService>(), Mock.Of<ITimeFormatService>());
            bool added = false;
            var addBookmark = new VideoPlayerOptionModel { Name = "Add bookmark", ShowAsControl = true, CanUse = true, Command = new ActionCommand(() => added = true) };
            var controls = new VideoPlayerControls { BindingContext = controlsViewModel };
            controlsViewModel.SetExtraOptions(new List<IVideoPlayerExtraOptions> { addBookmark });

            // Walks the logical tree depth first, listing each child before its own descendants.
            IEnumerable<Element> Within(Element element) => ((IElementController)element).LogicalChildren.SelectMany(child => Within(child).Prepend(child));
            var button = Within(controls).OfType<Button>().Single(b => b.Command == addBookmark.Command);
            // Every element from the button up to, but not including, the controls view must be
            // visible for the button to be shown.
            for (Element shown = button; shown != controls; shown = shown.Parent)
            {
                Assert.True(((VisualElement)shown).IsVisible);
            }
            button.SendClicked();
            Assert.True(added);
        }
    }
}
