/*
 * Tests the media gateway client's Throttler and Debouncer by what they do. The throttler reads a
 * stopwatch whose elapsed time the test sets by hand, so no real time passes. The debouncer runs
 * on real time, and the test checks it after short delays.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Media.Gateway.Client.Helpers;
using Xunit;

namespace Lantedor.Tests.MediaGateway
{
    public class StreamingRulesTests
    {
        /// <summary>
        /// Elapsed is set by the test, so each IsAllowed call sees exactly the chosen time; Start
        /// and Stop only flip IsRunning.
        /// </summary>
        private class TestStopwatch : IStopwatch
        {
            public TimeSpan Elapsed { get; set; }
            public bool IsRunning { get; private set; }
            public void Start() => IsRunning = true;
            public void Stop() => IsRunning = false;
        }

        [Fact]
        public void ThrottlerLetsOneCallThroughPerInterval()
        {
            var watch = new TestStopwatch();
            var throttler = new Throttler(watch, TimeSpan.FromSeconds(1));

            // With a one-second interval, calls are refused at 0 and 0.9 s, allowed at 1 s, then
            // refused again at 1.5 s, half an interval later.
            Assert.False(throttler.IsAllowed());
            watch.Elapsed = TimeSpan.FromSeconds(0.9);
            Assert.False(throttler.IsAllowed());
            watch.Elapsed = TimeSpan.FromSeconds(1);
            Assert.True(throttler.IsAllowed());
            watch.Elapsed = TimeSpan.FromSeconds(1.5);
            Assert.False(throttler.IsAllowed());

            // The third argument lets the very first call through at once; a second call at the
            // same elapsed time is refused.
            var first = new Throttler(new TestStopwatch(), TimeSpan.FromSeconds(1), true);
            Assert.True(first.IsAllowed());
            Assert.False(first.IsAllowed());
        }

        [Fact]
        public async Task DebouncerRunsOnceAfterAQuietPeriodAndNoLaterThanItsMaximum()
        {
            int runs = 0;
            using (var debouncer = new Debouncer(false, () => Interlocked.Increment(ref runs), 1000, 3000))
            {
                debouncer.Trigger();
                debouncer.Trigger();
                await Task.Delay(100);
                Assert.Equal(0, runs);
                // This waits up to five seconds for the first run; the extra 300 ms then show that
                // the two triggers gave only one run.
                for (int i = 0; i < 50 && runs == 0; i++)
                    await Task.Delay(100);
                await Task.Delay(300);
                Assert.Equal(1, runs);

                // Triggers that keep coming sooner than the quiet period still run it at the
                // maximum.
                for (int i = 0; i < 15; i++)
                {
                    debouncer.Trigger();
                    await Task.Delay(300);
                }
                // Fifteen triggers 300 ms apart span about 4.5 s, which is past the 3000 ms
                // maximum, while no gap between them reaches the 1000 ms quiet period.
                Assert.True(runs >= 2);
            }
        }
    }
}
