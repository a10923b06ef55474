/*
 * Two one-shot timers share RunAsync as their callback: Trigger arms the max timer only at the
 * start of a burst and pushes the quiet timer back on every call. RunAsync claims the run under
 * the lock, stopping both timers and clearing the burst, so whichever timer fires later returns at
 * once. Triggers during a run only set a flag that is read when the action ends, and Dispose nulls
 * the timers, turning Trigger and RunAsync into no-ops.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Runs an action once triggers stop coming for a delay, and at the latest a longer delay after the first trigger of a burst.
    /// Triggers that come while the action runs start a new burst once it ends, unless they are to be discarded.
    /// </summary>
    public class Debouncer : IDisposable
    {
        private readonly bool _discardOnAction;
        private readonly Func<Task> _action;
        private readonly int _debounceDelay;
        private readonly int _maxDebounceDelay;
        private readonly object _lock = new object();
        private Timer _timer;
        private Timer _maxTimer;
        private bool _burst;
        private bool _running;
        private bool _triggeredWhileRunning;

        public Debouncer(bool discardOnAction, Func<Task> action, int debounceDelay = 500, int maxDebounceDelay = Timeout.Infinite)
        {
            _discardOnAction = discardOnAction;
            _action = action;
            _debounceDelay = debounceDelay;
            _maxDebounceDelay = maxDebounceDelay;
            // Created without a due time, both timers stay idle until Trigger arms them.
            _timer = new Timer(_ => RunAsync().FireAndForget());
            _maxTimer = new Timer(_ => RunAsync().FireAndForget());
        }

        public Debouncer(bool discardOnAction, Action action, int debounceDelay = 500, int maxDebounceDelay = Timeout.Infinite)
            : this(discardOnAction, () => { action(); return Task.CompletedTask; }, debounceDelay, maxDebounceDelay)
        {
        }

        public void Trigger()
        {
            lock (_lock)
            {
                if (_timer == null)
                    return;

                if (_running)
                {
                    _triggeredWhileRunning = true;
                    return;
                }

                if (!_burst)
                {
                    _burst = true;
                    // With the default Timeout.Infinite this timer never fires; with delay 500 and
                    // max 2000, triggers every 300 ms keep rearming the quiet timer, so this one
                    // runs the action 2000 ms after the first.
                    _maxTimer.Change(_maxDebounceDelay, Timeout.Infinite);
                }
                _timer.Change(_debounceDelay, Timeout.Infinite);
            }
        }

        private async Task RunAsync()
        {
            lock (_lock)
            {
                if (_timer == null || _running || !_burst)
                    return;

                _running = true;
                _burst = false;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                _maxTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            try
            {
                await _action().ConfigureAwait(false);
            }
            finally
            {
                bool again;
                lock (_lock)
                {
                    _running = false;
                    // A rerun goes through Trigger, so it waits a full delay again and starts a
                    // new max deadline.
                    again = _triggeredWhileRunning && !_discardOnAction;
                    _triggeredWhileRunning = false;
                }

                if (again)
                    Trigger();
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _maxTimer?.Dispose();
                _timer = null;
                _maxTimer = null;
            }
        }
    }
}
