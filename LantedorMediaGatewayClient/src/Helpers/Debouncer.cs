/*
 * Delays an action until triggers stop arriving for a quiet period, while a second timer caps the
 * wait from the first trigger of a burst. Both timers share one callback, which suspends the
 * debouncer, runs the action outside the lock, then resumes; triggers that land during the action
 * either start a new cycle or are dropped, depending on discardOnAction.
 */
using System;
using System.Threading;

namespace Lantedor.Media.Gateway.Client.Helpers
{
    public class Debouncer : IDisposable
    {
        Timer m_timer;
        Timer m_maxTimer;
        int m_timeout;
        int m_maxTimeout;
        Action m_action = null;
        bool m_suspended = false;
        bool m_discardOnAction = false;
        bool m_triggeredWhileSuspended = false;
        int m_triggerCount = 0;
        readonly object m_lock = new object();

        public Debouncer(bool discardOnAction, Action action, int timeout, int maxTimeout)
        {
            m_action = action;
            m_timeout = timeout;
            m_maxTimeout = maxTimeout;
            // Timers built without a due time stay idle until Change arms them in Trigger.
            m_timer = new Timer(Timer_callback);
            m_maxTimer = new Timer(Timer_callback);
            m_discardOnAction = discardOnAction;
        }

        public void Trigger()
        {
            lock (m_lock)
            {
                // Only the first trigger of a burst arms the cap, so with a 100 ms timeout, a 500
                // ms cap and triggers every 50 ms, the action still runs 500 ms after the first
                // one.
                if (m_triggerCount == 0 && !m_suspended)
                    m_maxTimer.Change(m_maxTimeout, Timeout.Infinite);
                ++m_triggerCount;
                if (!m_suspended)
                    m_timer.Change(m_timeout, Timeout.Infinite);
                else
                    m_triggeredWhileSuspended = true;
            }
        }

        private void Timer_callback(object state)
        {
            if (m_action == null)
                return;

            lock (m_lock)
            {
                if (m_suspended || m_triggerCount == 0)
                    return;
                // Suspending under the lock stops both timers and zeroes the count, so whichever
                // timer fires second finds the debouncer suspended or the count zero and returns.
                Suspend();
            }
            try
            {
                m_action();
            }
            catch (Exception e)
            {
                Console.WriteLine($"Timer_callback {e}");
            }
            lock (m_lock)
                Resume();
        }

        private void Suspend()
        {
            m_suspended = true;
            m_timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            m_maxTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            m_triggerCount = 0;
        }

        private void Resume()
        {
            m_suspended = false;
            m_triggerCount = 0;

            if (m_triggeredWhileSuspended && !m_discardOnAction && m_action != null)
            {
                m_triggeredWhileSuspended = false;
                Trigger();
            }
        }

        public void Dispose()
        {
            m_action = null;
            if (m_timer != null)
            {
                m_timer.Dispose();
                m_timer = null;
            }

            if (m_maxTimer != null)
            {
                m_maxTimer.Dispose();
                m_maxTimer = null;
            }
        }
    }
}
