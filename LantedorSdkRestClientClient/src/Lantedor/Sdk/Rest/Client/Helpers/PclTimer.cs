/*
 * Runs Tick repeatedly on a background async loop, waiting Interval before each call, until Stop
 * is called, or stops after the first tick when RunOnce is set. Start and Stop share IsRunning and
 * a generation counter.
 */
using System;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class PclTimer
    {

        public bool IsRunning { get; private set; }

        public TimeSpan Interval { get; set; }

        public Action Tick { get; set; }

        public bool RunOnce { get; set; }

        public Action Stopped { get; set; }

        public Action Started { get; set; }

        /// <summary>
        /// Each Start increments this, so a loop started earlier notices that it is stale and
        /// exits. For example, Start (1), Stop, then Start (2) within one interval: the old loop
        /// wakes, sees 1 ≠ 2 and ends without ticking.
        /// </summary>
        private int _generation;

        public PclTimer(TimeSpan interval, Action tick = null, bool runOnce = false)
        {
            Interval = interval;
            Tick = tick;
            RunOnce = runOnce;
        }

        public PclTimer Start()
        {
            if (!IsRunning)
            {
                IsRunning = true;
                _generation++;
                Started?.Invoke();
                // The task is not awaited, so Start returns at once and can be chained.
                Task task = RunTimer();
            }
            return this;
        }

        public void Stop()
        {
            IsRunning = false;
            Stopped?.Invoke();
        }

        async Task RunTimer()
        {
            int generation = _generation;
            while (IsRunning && generation == _generation)
            {
                // The first tick comes one full interval after Start.
                await Task.Delay(Interval);
                // Checked again after the delay so that a Stop or restart during the wait
                // suppresses this tick.
                if (IsRunning && generation == _generation)
                {
                    Tick?.Invoke();
                    if (RunOnce)
                    {
                        this.Stop();
                    }
                }
            }
        }
    }
}
