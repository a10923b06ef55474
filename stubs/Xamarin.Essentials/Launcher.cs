// A stand-in for Xamarin.Essentials' Launcher and Browser on this machine: the phone opens the
// address in its browser, which prints it on standard output as the host prints a web view
// (`web: address`).
using System;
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

        internal static void Open(string uri) => Console.Out.WriteLine("web: " + uri);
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
