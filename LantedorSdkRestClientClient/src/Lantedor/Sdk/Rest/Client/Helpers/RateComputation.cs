/*
 * Measures how often Add is called from timestamps kept in a ring buffer of fixed size, 100 by
 * default. Compute sets Rate and NbSamples from the oldest and newest samples. ToString calls
 * Compute and then formats the result. Reset clears the samples and the results.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    public class RateComputation
    {
        private readonly RingBuffer<DateTime> m_sampleBuffer;

        public double Rate { get; private set; }

        public int NbSamples { get; private set; }

        public RateComputation() : this(100) { }

        public RateComputation(int sampleCount)
        {
            m_sampleBuffer = new RingBuffer<DateTime>(sampleCount);
        }

        public override string ToString()
        {
            Compute();

            var startTime = m_sampleBuffer.PeekFirst();
            var endTime = m_sampleBuffer.PeekLast();

            if (endTime > startTime)
            {
                var delta = endTime - startTime;
                // The rate counts intervals, not samples. For example, 5 samples at 0, 1, 2, 3 and
                // 4 seconds give (5 - 1) / 4 = 1 per second.
                Rate = (m_sampleBuffer.Count - 1) / delta.TotalSeconds;
                return string.Format("{0} [{1} over {2}", Rate, NbSamples, delta.ToString());
            }

            return "Can't compute rate yet.";
        }

        public void Add()
        {
            Add(DateTime.UtcNow);
        }

        public void Add(DateTime time)
        {
            m_sampleBuffer.Write(time);
        }

        public bool Compute()
        {
            // Results change only when Available is 0. Otherwise Rate and NbSamples keep their
            // earlier values and false is returned.
            if (m_sampleBuffer.Available == 0)
            {
                var startTime = m_sampleBuffer.PeekFirst();
                var endTime = m_sampleBuffer.PeekLast();

                // Equal first and last times would mean dividing by zero, so that case returns
                // false.
                if (endTime > startTime)
                {
                    var delta = endTime - startTime;
                    Rate = (m_sampleBuffer.Count - 1) / delta.TotalSeconds;
                    NbSamples = m_sampleBuffer.Count;
                    return true;
                }
            }

            return false;
        }

        public void Reset()
        {
            m_sampleBuffer.Clear();
            Rate = 0;
            NbSamples = 0;
        }
    }
}
