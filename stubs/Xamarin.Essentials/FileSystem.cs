// A stand-in for Xamarin.Essentials' FileSystem on this machine: the program's folders under
// the user's folder, named after the program that runs.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        static string AppName => Assembly.GetEntryAssembly()?.GetName().Name ?? "app";

        public static string AppDataDirectory => Created(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), AppName));

        public static string CacheDirectory => Created(Path.Combine(
            Environment.GetEnvironmentVariable("XDG_CACHE_HOME") is string cache && cache.Length > 0
                ? cache
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cache"),
            AppName));

        static string Created(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
