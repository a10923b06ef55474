// A stand-in for Android's main looper on this machine: one thread that runs what is posted to it,
// in order, and is the synchronization context of the code it runs.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace AndroidHost
{
    public sealed class MainLoop : SynchronizationContext
    {
        private static readonly TimeSpan s_longestWait = TimeSpan.FromSeconds(5);
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Stopwatch _idleSince = Stopwatch.StartNew();
        private Thread _thread;
        private int _pending;

        /// <summary>
        /// Runs after each item that leaves the queue empty, as a frame is drawn.
        /// </summary>
        public event Action Idle;

        public event Action<Exception> Error;

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            try
            {
                _queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The loop has stopped: what comes after is dropped, as on a closed activity.
                Interlocked.Decrement(ref _pending);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }

            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { d(state); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs the loop on the calling thread until Stop.
        /// </summary>
        public void Run()
        {
            _thread = Thread.CurrentThread;
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                        if (_queue.Count == 0)
                            Idle?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Error?.Invoke(e);
                    }
                    finally
                    {
                        _idleSince.Restart();
                        Interlocked.Decrement(ref _pending);
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public void Stop() => _queue.CompleteAdding();

        /// <summary>
        /// Waits until nothing has been posted or run for the settle time, so the work a command
        /// started (awaits coming back to the loop included) is done before the next one; work
        /// that comes back without end (a state refreshed again and again) holds the next command
        /// back for a few seconds at most, as a video on show does with its frames.
        /// </summary>
        public void WaitIdle(TimeSpan settle)
        {
            var waiting = Stopwatch.StartNew();
            while (!_queue.IsAddingCompleted)
            {
                if (Volatile.Read(ref _pending) == 0 && _idleSince.Elapsed >= settle || waiting.Elapsed >= s_longestWait)
                    return;
                Thread.Sleep(20);
            }
        }
    }
}
