using System;
using System.Collections.Generic;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// Computes the frame rate from the times of the last frames received, up to the given count.
    /// The rate falls to zero when no frame has come for five seconds.
    /// </summary>
    public class FrameRateComputation
    {
        private readonly int _frameCount;
        private readonly Queue<DateTime> _frameTimes = new Queue<DateTime>();

        public double FrameRate { get; private set; }

        public FrameRateComputation(int frameCount)
        {
            _frameCount = frameCount;
        }

        public void AddFrame()
        {
            lock (_frameTimes)
            {
                _frameTimes.Enqueue(DateTime.UtcNow);
                while (_frameTimes.Count > _frameCount)
                {
                    _frameTimes.Dequeue();
                }
            }
        }

        public void Compute()
        {
            lock (_frameTimes)
            {
                DateTime now = DateTime.UtcNow;
                DateTime[] times = _frameTimes.ToArray();
                if (times.Length > 0 && now - times[times.Length - 1] > TimeSpan.FromSeconds(5))
                {
                    _frameTimes.Clear();
                    times = new DateTime[0];
                }

                double seconds = times.Length > 1 ? (times[times.Length - 1] - times[0]).TotalSeconds : 0;
                FrameRate = seconds > 0 ? (times.Length - 1) / seconds : 0;
            }
        }
    }
}
