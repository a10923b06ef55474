using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Client.Video
{
    /// <summary>
    /// Holds received frames for a short time and hands them on at the pace of their timestamps, so
    /// that uneven arrival does not show as uneven playback.
    /// </summary>
    public class JitterBuffer<T> : IDisposable
    {
        private readonly Queue<KeyValuePair<DateTime, T>> _frames = new Queue<KeyValuePair<DateTime, T>>();
        private readonly SemaphoreSlim _frameAdded = new SemaphoreSlim(0);
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private Task _pump;
        private DateTime? _baseTimestamp;
        private DateTime _basePlayTime;

        public JitterBuffer(int desiredJitterDurationInMs)
        {
            DesiredJitterDurationInMs = desiredJitterDurationInMs;
        }

        /// <summary>
        /// How long the first frame is held before it is handed on.
        /// </summary>
        public int DesiredJitterDurationInMs { get; set; }

        /// <summary>
        /// When the stream was asked for.
        /// </summary>
        public DateTime? StartTimeStamp { get; set; }

        /// <summary>
        /// When the first frame of the stream arrived.
        /// </summary>
        public DateTime? FirstFrameTimeStamp { get; set; }

        /// <summary>
        /// Raised with each frame when its time to be shown comes.
        /// </summary>
        public event EventHandler<T> BufferReady;

        public Task AddBufferAsync(T frame, DateTime timestamp)
        {
            lock (_frames)
            {
                _frames.Enqueue(new KeyValuePair<DateTime, T>(timestamp, frame));
                if (_pump == null)
                {
                    _pump = Task.Run(PumpAsync);
                }
            }
            _frameAdded.Release();
            return Task.CompletedTask;
        }

        private async Task PumpAsync()
        {
            try
            {
                while (true)
                {
                    await _frameAdded.WaitAsync(_cancel.Token).ConfigureAwait(false);
                    KeyValuePair<DateTime, T> frame;
                    lock (_frames)
                    {
                        frame = _frames.Dequeue();
                    }

                    var now = DateTime.UtcNow;
                    var delay = TimeSpan.FromMilliseconds(DesiredJitterDurationInMs);
                    if (_baseTimestamp == null)
                    {
                        _baseTimestamp = frame.Key;
                        _basePlayTime = now + delay;
                    }

                    // A frame already late, or further ahead than the buffer holds (a jump in the
                    // stream), is shown at once and the frames after it are timed from it.
                    var playTime = _basePlayTime + (frame.Key - _baseTimestamp.Value);
                    if (playTime < now || playTime > now + delay + delay)
                    {
                        _baseTimestamp = frame.Key;
                        _basePlayTime = now;
                        playTime = now;
                    }

                    if (playTime > now)
                    {
                        await Task.Delay(playTime - now, _cancel.Token).ConfigureAwait(false);
                    }
                    BufferReady?.Invoke(this, frame.Value);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }
    }
}
