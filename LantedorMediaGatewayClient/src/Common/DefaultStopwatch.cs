/*
 * Implements IStopwatch by forwarding every member to a private System.Diagnostics.Stopwatch;
 * Throttler uses it unless its constructor is given another IStopwatch.
 */
using System;
using System.Diagnostics;

namespace Lantedor.Media.Gateway.Client.Common
{
    class DefaultStopwatch : IStopwatch
    {
        private readonly Stopwatch m_watch;

        public DefaultStopwatch()
        {
            m_watch = new Stopwatch();
        }

        public TimeSpan Elapsed => m_watch.Elapsed;

        public bool IsRunning => m_watch.IsRunning;

        public void Start()
        {
            m_watch.Start();
        }

        public void Stop()
        {
            m_watch.Stop();
        }
    }
}
