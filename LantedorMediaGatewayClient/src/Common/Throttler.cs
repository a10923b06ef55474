/*
 * Rate-limits an action: IsAllowed returns true at most once per interval, measured on an
 * IStopwatch that the first call starts. With isAllowedAtFirstTry the first call is allowed at
 * once; otherwise the first true comes one full interval after the first call. Reset stops the
 * watch, so the next call begins a new cycle from the watch's current elapsed time.
 */
using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    class Throttler
    {
        private readonly TimeSpan m_interval;
        private readonly bool m_isAllowedAtFirstTry;
        private readonly IStopwatch m_watch;
        private TimeSpan m_lastIsAllowedTime;

        public Throttler(TimeSpan interval, bool isAllowedAtFirstTry = false)
            : this(new DefaultStopwatch(), interval, isAllowedAtFirstTry)
        {
        }

        public Throttler(IStopwatch watch, TimeSpan interval, bool isAllowedAtFirstTry = false)
        {
            m_interval = interval;
            m_isAllowedAtFirstTry = isAllowedAtFirstTry;
            m_watch = watch;
        }

        public bool IsAllowed()
        {
            // Read before the watch is started, so on the first call this is the elapsed time left
            // from any earlier run, zero for a new watch.
            TimeSpan now = m_watch.Elapsed;

            if (!m_watch.IsRunning)
            {
                m_watch.Start();
                // With a 1 s interval and now at 0: allowed at first try sets last to -1 s, and 0
                // - (-1) = 1 s is not below the interval, so the call returns true. Otherwise last
                // is 0, and calls return false until 1 s has elapsed.
                m_lastIsAllowedTime = m_isAllowedAtFirstTry ? now - m_interval : now;
            }

            if (now - m_lastIsAllowedTime < m_interval)
            {
                return false;
            }

            m_lastIsAllowedTime = now;
            return true;
        }

        public void Reset()
        {
            m_lastIsAllowedTime = TimeSpan.Zero;
            m_watch.Stop();
        }
    }
}
