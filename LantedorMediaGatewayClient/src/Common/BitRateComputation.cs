using Lantedor.Media.Gateway.Client.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>Computes bit rate.</summary>
    public class BitRateComputation
    {
        /// <summary>
        ///  We have a ring buffer, the samples time delta multiply this number + 1 is perpetuity.
        /// </summary>
        private readonly uint[] m_ringBuffer = new uint[MaxSamplesCount];
        /// <summary>
        /// Semaphore for thread safety.
        /// </summary>
        private System.Threading.SemaphoreSlim _semaphore = new System.Threading.SemaphoreSlim(1);

        /// <summary>Gets the bit rate.</summary>
        /// <value>The bit rate.</value>
        public BitRate BitRate { get; private set; }

        /// <summary>Gets the sample time delta in milliseconds.</summary>
        /// <value>The sample time delta in milliseconds.</value>
        public long SamplesTimeDeltaInMilliseconds { get { return SamplesTimeDelta; } }

        /// <summary>Gets the total time span in buffer in milliseconds.</summary>
        /// <value>The total time span in buffer in milliseconds.</value>
        public long TotalTimeSpanInBufferInMilliseconds { get { return TotalTimeSpanInBuffer; } }

        /// <summary>Adds the bytes to the bit rate computation.</summary>
        /// <param name="byteCount">The byte count.</param>
        public async Task AddBytesAsync(uint byteCount)
        {
            // Taken before waiting, so time spent blocked on the semaphore does not move the bytes
            // into a later slot.
            var now = DateTime.UtcNow;
            try
            {
                await _semaphore.WaitAsync();

                // Slot number since tick zero; each slot covers 150 ms, so 32 slots cover 4.8
                // seconds.
                var idx = now.Ticks / MsToTicks / SamplesTimeDelta;
                if (idx == m_lastIdx)
                {
                    // The mask picks the ring position because 32 is a power of two; for example,
                    // slot 70 maps to position 6.
                    var tmp = m_ringBuffer[idx & MASK_SAMPLE_IDX];
                    // Unsigned addition wraps silently if one 150 ms slot collects more than
                    // uint.MaxValue bytes.
                    m_ringBuffer[idx & MASK_SAMPLE_IDX] = tmp + byteCount;
                }
                else if (idx - m_lastIdx >= MaxSamplesCount) // overflow...
                {
                    ResetBuffer();
                    m_ringBuffer[idx & MASK_SAMPLE_IDX] = byteCount;
                }
                else
                {
                    // Skipped slots are zeroed so bytes from a full turn earlier do not get
                    // counted again.
                    for (var i = m_lastIdx + 1; i < idx; ++i) // fill the holes, if any, with zeros
                        m_ringBuffer[i & MASK_SAMPLE_IDX] = 0;

                    m_ringBuffer[idx & MASK_SAMPLE_IDX] = byteCount;
                }

                m_lastIdx = idx;
            }
            finally
            {
                _semaphore.Release();
            }
        }
        /// <summary>Computes the bit rate.</summary>
        ///<returns>True</returns>
        public async Task<bool> ComputeAsync()
        {
            DateTime now = DateTime.UtcNow;
            try
            {
                await _semaphore.WaitAsync();

                // Advancing to the current slot here ages out old samples even when no bytes have
                // arrived.
                long idx = now.Ticks / MsToTicks / SamplesTimeDelta;
                if (idx == m_lastIdx)
                {
                    // do nothing, we are still in the previous sample 
                }
                else if (idx - m_lastIdx >= MaxSamplesCount)
                    ResetBuffer();
                else
                    for (long i = m_lastIdx + 1; i <= idx; ++i)
                        m_ringBuffer[i & MASK_SAMPLE_IDX] = 0;

                m_lastIdx = idx;
                // The rate is always averaged over the full 4.8 s window; for example, 48,000
                // bytes in the ring gives 10,000 bytes per second.
                BitRate = new BitRate((ulong)m_ringBuffer.Sum(x => x), TimeSpan.FromMilliseconds(TotalTimeSpanInBuffer));
                return true;
            }
            finally
            {
                _semaphore.Release();
            }
        }
        /// <summary>Resets the bit rate computation.</summary>
        public async Task ResetAsync()
        {
            try
            {
                await _semaphore.WaitAsync();
                ResetBuffer();
                BitRate = BitRate.FromBytesPerSecond(0);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>Resets the buffer</summary>
        private void ResetBuffer()
        {
            // set all the value to 0

            Array.Clear(m_ringBuffer, 0, MaxSamplesCount);
        }

        /// <summary>
        /// Valid only while MaxSamplesCount is a power of two.
        /// </summary>
        private const long MASK_SAMPLE_IDX = MaxSamplesCount - 1;

        private const int MaxSamplesCount = 32;
        private const long MsToTicks = 10000;
        private const long SamplesTimeDelta = 150;//in milliseconds the sample here is sent per second, not even a multiple
        /// <summary>
        /// 150 ms times 32 slots gives a window of 4800 ms.
        /// </summary>
        private const long TotalTimeSpanInBuffer = SamplesTimeDelta * MaxSamplesCount; // the sum of the window 5 seconds

        /// <summary>
        /// The last computed index for adding or removing bytes
        /// </summary>
        private long m_lastIdx;
    }
}
