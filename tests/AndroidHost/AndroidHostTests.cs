using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Lantedor.Tests.AndroidHost
{
    public sealed class AndroidHostTests
    {
        /// <summary>
        /// The host runs as its own program, from its own build output: the app it starts keeps
        /// Xamarin.Forms' current application and the app's navigation for the whole process.
        /// </summary>
        [Fact]
        public void WithNoInputTheAppStartsAndShowsItsStartPage()
        {
            using (var host = Process.Start(HostStart()))
            {
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));

                Assert.Equal(0, host.ExitCode);
                // The start page is on show: its title line, and not the host's "(no page)".
                Assert.Contains("== ", output);
                Assert.DoesNotContain("(no page)", output);
                Assert.DoesNotContain("(error:", output);
            }
        }

        /// <summary>
        /// The user names the server stand-in (https, its own certificate), signs on and opens the
        /// side menu of the main frame.
        /// </summary>
        [Fact]
        public async Task TheUserSignsOnAndReachesTheMainFrame()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                var start = HostStart();
                // A new device: no saved servers or settings.
                start.Environment["XDG_DATA_HOME"] = data.FullName;
                start.Environment["XDG_CACHE_HOME"] = data.FullName;
                using (var host = Process.Start(start))
                {
                    var output = host.StandardOutput.ReadToEndAsync();
                    void Send(int seconds, string command)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        host.StandardInput.WriteLine(command);
                    }

                    Send(8, "tap STR_OK");
                    Send(0, "type Directory " + new Uri(server.Urls.First()).Authority);
                    Send(6, "type Username admin");
                    Send(0, "type Password admin");
                    Send(0, "tap SignIn");
                    Send(8, "tap menu");
                    Send(2, "show");
                    host.StandardInput.Close();
                    Assert.True(host.WaitForExit(60000));

                    var text = await output;
                    Assert.Contains("toolbar: [menu]", text);
                    Assert.Contains("Ada Admin", text);
                }
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }

        private static ProcessStartInfo HostStart()
        {
            // tests/bin/<configuration>/<framework> and stubs/AndroidHost/bin/<configuration>/<framework>
            var testOutput = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testOutput.Parent.Parent.Parent.Parent.FullName;
            var program = Path.Combine(root, "stubs", "AndroidHost", "bin", testOutput.Parent.Name, testOutput.Name, "AndroidHost.dll");
            return new ProcessStartInfo("dotnet", $"\"{program}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
        }
    }
}
