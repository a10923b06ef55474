/*
 * Abstracts the stopwatch that Throttler reads, so its time source can be replaced.
 */
using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    interface IStopwatch
    {
        TimeSpan Elapsed { get; }
        bool IsRunning { get; }

        void Start();
        void Stop();
    }
}
