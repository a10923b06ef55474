/*
 * Checks that after signing on to a fresh local server, tapping the Visitor guide tile makes the
 * host print the tile's web address.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Lantedor.Tests.AndroidHost
{
    public sealed partial class AndroidHostTests
    {
        /// <summary>
        /// The dashboard lists the tile plugins, and tapping one opens its web page in the drawer,
        /// at its address.
        /// </summary>
        [Fact]
        public async Task TheDashboardOpensAWebPageAtItsAddress()
        {
            // Port 0 has the system pick a free port, so the directory typed in is read back from
            // server.Urls, as host and port through Uri.Authority.
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                var text = Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (8, "tap Visitor guide"), (4, "show"));

                Assert.Contains("- Visitor guide", text);
                Assert.Contains("web: https://www.example.com/visitors", text);
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }
    }
}
