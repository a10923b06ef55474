// A stand-in for Xamarin.Essentials' Launcher and Browser on this machine: the address is
// handed to the desktop's opener (xdg-open); without one, the feature is not supported.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }

        public BrowserTitleMode TitleMode { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Open(uri);
            return Task.CompletedTask;
        }

        internal static void Open(string uri)
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
            }
            catch (Win32Exception e)
            {
                throw new FeatureNotSupportedException($"Nothing on this machine opens {uri}: {e.Message}");
            }
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Launcher.Open(uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }
}
