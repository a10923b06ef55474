using System;
using System.Diagnostics;
using System.IO;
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
            // tests/bin/<configuration>/<framework> and stubs/AndroidHost/bin/<configuration>/<framework>
            var testOutput = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testOutput.Parent.Parent.Parent.Parent.FullName;
            var program = Path.Combine(root, "stubs", "AndroidHost", "bin", testOutput.Parent.Name, testOutput.Name, "AndroidHost.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{program}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            using (var host = Process.Start(start))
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
    }
}
