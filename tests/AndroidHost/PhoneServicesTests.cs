/*
 * Two end-to-end tests of the phone host. Each starts a local https server on a free port and a
 * fresh data folder, drives the host through Run from the other part of this class, and checks the
 * lines the host printed. The first test also posts a message from a second user while the host is
 * running. The second test walks the settings pages to the browser and the document viewer. In
 * both tests the finally block stops the server and deletes the folder, even when an assert fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Lantedor.Tests.AndroidHost
{
    public sealed partial class AndroidHostTests
    {
        /// <summary>
        /// A message the operator sends to the signed-on administrator is posted as a phone
        /// notification; clicking it opens the message, from the operator.
        /// </summary>
        [Fact]
        public async Task AMessageFromAnotherUserIsNotifiedAndClickingItOpensIt()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                // The sender runs in parallel with Run, which sleeps on its own thread between
                // commands. The command waits add up to 8+0+6+0+0 = 14 s before SignIn, and a
                // further 26 s before "click" at about 40 s. A post at about 30 s therefore lands
                // after sign-on and before the click.
                var send = Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(30));
                    // The server uses its own certificate, which the default check would reject,
                    // so this client accepts any server certificate.
                    using var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator });
                    // The message is sent as the operator, which is why the notification and the
                    // page it opens are expected to name the operator.
                    http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("operator:operator")));
                    return await http.PostAsync(server.Urls.First() + "/v2/Entities/a0000000-0000-4000-8000-000000000001/SendMessage",
                        new StringContent("{\"Message\":\"Meet me at the loading dock\"}", Encoding.UTF8, "application/json"));
                });
                var text = Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (26, "click"), (4, "show"));

                // Awaiting only after Run also raises any exception from the post. The status is
                // checked after the host has exited.
                Assert.True((await send).IsSuccessStatusCode);
                Assert.Contains("notification: operator | ", text);
                // Only the text after the last notification line is searched, so the "== operator
                // ==" page title must have been printed after the notification, by the click.
                Assert.Contains("== operator ==", text.Split("notification: ").Last());
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }

        /// <summary>
        /// Help opens its guide in the phone's browser; the about page's licence agreement opens in
        /// the document viewer, and its privacy policy in the browser.
        /// </summary>
        [Fact]
        public async Task HelpAndTheAboutPagesLicenceAgreementAndPrivacyPolicyOpen()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                var text = Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (8, "tap menu"), (0, "tap Settings"),
                    (3, "tap Help"), (2, "tap About"), (3, "tap Licence agreement"), (2, "tap Privacy policy"), (2, "show"));

                Assert.Contains("web: https://downloadcenter.example/", text);
                Assert.Contains("document: LantedorSoftwareLicenseAgreementEn.pdf | Licence agreement", text);
                Assert.Contains("web: https://www.lantedor.example/legal/privacy", text);
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }
    }
}
