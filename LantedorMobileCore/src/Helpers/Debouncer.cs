/*
 * Collapses bursts of Trigger calls into single runs of an action. Each trigger restarts a
 * quiet-period timer, and a second timer started by the first trigger of a burst caps the total
 * wait. Both timers share one callback. The callback suspends the debouncer, runs the action and
 * then resumes. Triggers that arrive during the run are only recorded, and on resume they start a
 * new burst unless discardOnAction is set. Cancel makes the next firing drop the pending burst.
 */
using System;
using System.Threading;

namespace Lantedor.Mobile.Core.Helpers
{
    public class Debouncer : IDisposable
    {
        private Timer m_timer;
        private Timer m_maxTimer;
        private int m_timeout;
        private int m_maxTimeout;
        private volatile bool m_canceled;
        private Action m_action = null;
        private bool m_suspended = false;
        private bool m_discardOnAction = false;
        private bool m_triggeredWhileSuspended = false;
        private int m_triggerCount = 0;
        private readonly object m_lock = new object();

        public Debouncer(bool discardOnAction, Action action, int timeout, int maxTimeout)
        {
            m_action = action;
            m_timeout = timeout;
            m_maxTimeout = maxTimeout;
            m_timer = new Timer(Timer_callback);
            m_maxTimer = new Timer(Timer_callback);
            m_discardOnAction = discardOnAction;
        }

        public void Cancel()
        {
            m_canceled = true;
        }

        public void Trigger()
        {
            lock (m_lock)
            {
                m_canceled = false;
                // The cap timer starts only on a burst's first trigger, so later triggers never
                // delay it. With timeout 300 and maxTimeout 1000, triggers every 100 ms run the
                // action 1000 ms after the first one.
                if (m_triggerCount == 0 && !m_suspended)
                {
                    m_maxTimer.Change(m_maxTimeout, -1);
                }

                m_triggerCount++;

                if (!m_suspended)
                {
                    // One-shot and restarted by every trigger, so this fires only after timeout ms
                    // with no trigger.
                    m_timer.Change(m_timeout, -1);
                }
                else
                {
                    m_triggeredWhileSuspended = true;
                }
            }
        }

        private void Timer_callback(object state)
        {
            // Dispose clears the action first, so a firing that is already queued does nothing.
            if (m_action == null)
                return;

            // Cancel acts only at the next firing, and a Trigger after Cancel clears the flag, so
            // that burst runs as usual.
            if (m_canceled)
            {
                m_canceled = false;
                m_timer.Change(-1, -1); // stop the timer
                m_maxTimer.Change(-1, -1); // stop the timer
                m_triggerCount = 0;
            }
            else
            {
                // Suspending before the action makes triggers raised during the run only set a
                // flag rather than restart the timers. The timer that fires second finds the burst
                // taken and returns.
                lock (m_lock)
                {
                    if (m_suspended || m_triggerCount == 0)
                        return;
                    Suspend();
                }

                try
                {
                    m_action.Invoke();
                }
                catch (Exception e)
                {
                    // The exception is swallowed so that Resume below still runs and the debouncer
                    // does not stay suspended.
                    System.Console.WriteLine($"Timer_callback {e}");
                }

                lock (m_lock)
                    Resume();
            }
        }

        private void Suspend()
        {
            m_suspended = true;
            m_timer.Change(-1, -1); // stop the timer
            m_maxTimer.Change(-1, -1); // stop the timer
            m_triggerCount = 0;
        }

        private void Resume()
        {
            m_suspended = false;
            m_triggerCount = 0;

            // Resume runs while the callback holds m_lock. Trigger locks it again, which works
            // because Monitor locks are reentrant.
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
