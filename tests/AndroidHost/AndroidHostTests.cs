using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Lantedor.Tests.AndroidHost
{
    public sealed partial class AndroidHostTests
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
                var text = Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (8, "tap menu"), (2, "show"));
                Assert.Contains("toolbar: [menu]", text);
                Assert.Contains("Ada Admin", text);
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }

        /// <summary>
        /// The intrusion feature the device registered at its first sign-on is on at the next
        /// start: the dashboard lists the intrusion areas, and tapping one opens its widget in the
        /// drawer, with the arming it allows.
        /// </summary>
        [Fact]
        public async Task TheDashboardListsTheEntitiesAndShowsTheWidgetOfTheOneTapped()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0", "--EnabledFeatures", "{F6314195-56FA-43A7-AE0E-375FCCC1172D}" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (8, "show"));
                var text = Run(data, (8, "tap OK"), (0, "type Password admin"), (0, "tap SignIn"), (8, "tap Warehouse zone"), (5, "show"));

                Assert.Contains("- Warehouse zone", text);
                Assert.Contains("Disarmed | NotInAlarm", text);
                Assert.Contains("| Trigger alarm", text);
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }

        /// <summary>
        /// The alarm report's filter opens from its toolbar icon; its switch shows whether only the
        /// active alarms are listed, and its Apply text, empty without the string table, applies it:
        /// an acknowledged alarm is listed only while the switch is off.
        /// </summary>
        [Fact]
        public async Task TheAlarmReportFilterIsOpenedFromTheToolbarToggledAndApplied()
        {
            var server = global::Server.Program.Build(new[] { "--urls", "https://127.0.0.1:0" });
            await server.StartAsync();
            var data = Directory.CreateTempSubdirectory("androidhost");
            try
            {
                // #7 is the alarm widget's acknowledge button; on the filter page #6 is the switch.
                var text = Run(data, (8, "tap OK"), (0, "type Directory " + new Uri(server.Urls.First()).Authority),
                    (6, "type Username admin"), (0, "type Password admin"), (0, "tap SignIn"), (8, "tap menu"), (0, "tap Alarms"),
                    (4, "tap Door forced"), (4, "tap #7"), (3, "back"), (0, "tap toolbar 2"), (2, "show"), (0, "tap #6"), (0, "tap Apply"),
                    (4, "show"), (0, "tap toolbar 2"), (2, "tap #6"), (0, "tap Apply"), (4, "show"));
                var screens = text.Split("== ");

                var off = Array.FindIndex(screens, s => s.Contains("[switch: off]"));

                Assert.True(off > 0);
                Assert.Contains(screens.Take(off), s => s.Contains("[switch: on]"));
                Assert.Contains(screens.Skip(off), s => s.Contains("Door forced (1)") && s.Contains("Intrusion (2)"));
                Assert.Contains("Intrusion (2)", screens.Last());
                Assert.DoesNotContain("Door forced (1)", screens.Last());
            }
            finally
            {
                await server.StopAsync();
                data.Delete(true);
            }
        }

        /// <summary>
        /// Starts the host on the device folder, sends each command after its wait in seconds,
        /// and gives what the host printed.
        /// </summary>
        private static string Run(DirectoryInfo data, params (int Seconds, string Command)[] commands)
        {
            var start = HostStart();
            start.Environment["XDG_DATA_HOME"] = data.FullName;
            start.Environment["XDG_CACHE_HOME"] = data.FullName;
            using (var host = Process.Start(start))
            {
                var output = host.StandardOutput.ReadToEndAsync();
                foreach (var (seconds, command) in commands)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                    host.StandardInput.WriteLine(command);
                }

                host.StandardInput.Close();
                Assert.True(host.WaitForExit(60000));
                return output.Result;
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
