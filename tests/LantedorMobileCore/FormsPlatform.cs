/*
 * Gives Xamarin.Forms the platform services it needs to run inside tests; Init installs one
 * instance once per process. The "main thread" is whichever thread holds the s_mainThread monitor.
 * Work sent to it runs at once on the caller while that lock is held, and timer callbacks take the
 * same lock, so they never overlap. The rest returns fixed values: an Android platform, a light
 * theme, zero native sizes, empty streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lantedor.Tests.MobileCore
{
    /// <summary>
    /// Lets Xamarin.Forms run in tests: the main thread is whichever thread holds the main lock,
    /// so work sent to it, bindings from other threads included, and timer callbacks run one at a
    /// time, as on a phone. Timers are threadpool timers and the platform answers Android.
    /// </summary>
    public sealed class FormsPlatform : IPlatformServices, ISystemResourcesProvider
    {
        private static readonly object s_lock = new object();
        private static readonly object s_mainThread = new object();
        private static bool s_initialized;

        public static void Init()
        {
            // Guarded by s_lock and a flag, so concurrent or repeated calls from many test classes
            // install the platform only once.
            lock (s_lock)
            {
                if (s_initialized)
                    return;
                var platform = new FormsPlatform();
                Device.PlatformServices = platform;
                // The same instance serves both as the device platform and as the system resources
                // provider.
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
                s_initialized = true;
            }
        }

        /// <summary>
        /// Monitor.IsEntered is true only on the thread that holds s_mainThread, so code running
        /// inside BeginInvokeOnMainThread or a timer callback counts as the main thread.
        /// </summary>
        public bool IsInvokeRequired => !Monitor.IsEntered(s_mainThread);

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            // Runs the action at once on the calling thread, not later. Monitor locks are
            // re-entrant, so an action that invokes again does not deadlock; other threads wait
            // their turn.
            lock (s_mainThread)
                action();
        }

        public Ticker CreateTicker() => new ThreadTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            // Gives the UTF-8 MD5 hash as 32 upper-case hex digits: BitConverter writes pairs
            // split by dashes, and the dashes are removed.
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", string.Empty);
        }

        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(0, 0));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            Task.FromResult<Stream>(new MemoryStream());

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri)
        {
        }

        public void QuitApplication()
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The timer first fires after one interval and then repeats every interval on a pool
            // thread. The callback holds the main lock while it runs, and the timer is disposed
            // the first time it returns false.
            timer = new Timer(_ =>
            {
                bool again;
                lock (s_mainThread)
                    again = callback();
                if (!again)
                    timer.Dispose();
            }, null, interval, interval);
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        private sealed class ThreadTicker : Ticker
        {
            private Timer _timer;

            /// <summary>
            /// Sends the animation signals every 16 ms, about 60 a second, from pool threads.
            /// </summary>
            protected override void EnableTimer() =>
                _timer = new Timer(_ => SendSignals(), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }
    }
}
