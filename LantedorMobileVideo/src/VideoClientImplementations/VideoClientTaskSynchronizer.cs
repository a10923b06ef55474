/*
 * Runs asynchronous camera commands one after another: ExecuteAsync waits on a single-slot
 * semaphore, runs the supplied delegate and gives the slot back in its finally block. Failures,
 * including cancellation, are traced and raised through VideoClientTaskExceptionThrown instead of
 * being rethrown to the caller. Dispose cancels the shared token, which stops callers still
 * waiting for the slot, and once the object is disposed ExecuteAsync returns without doing
 * anything.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.Mobile.Core;
using Xamarin.Forms;

namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// Synchronizer that makes sure one thread at a time is executiing the camera's commands
    /// </summary>
    internal class VideoClientTaskSynchronizer : IVideoClientTaskSynchronizer
    {
        /// <summary>
        /// Owner of the token that Dispose cancels; it is disposed and set to null there.
        /// </summary>
        private CancellationTokenSource _videoClientTasksCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Initial and maximum count of one, so only one command holds the slot at a time.
        /// </summary>
        private SemaphoreSlim _videoClientTasksMutex = new SemaphoreSlim(1, 1);
        private readonly CancellationToken _cancellationToken;
        private bool _disposed;

        /// <summary>
        /// ctor
        /// </summary>
        public VideoClientTaskSynchronizer()
        {
            // The token is captured once, so ExecuteAsync never reads the source field that
            // Dispose sets to null.
            _cancellationToken = _videoClientTasksCancellationTokenSource.Token;
        }

        /// <summary>
        /// Event invoked when a task throws an exception
        /// </summary>
        public event EventHandler<Exception> VideoClientTaskExceptionThrown;

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public async Task ExecuteAsync(Func<Task> videoClientTask)
        {
            try
            {
                // Calls made after Dispose return here, and the finally block also skips the
                // release because _disposed is set.
                if (_disposed)
                {
                    return;
                }

                // If Dispose cancels the token during the wait, this throws
                // OperationCanceledException, which the catch below traces and raises.
                await _videoClientTasksMutex.WaitAsync(_cancellationToken);

                // A null delegate still takes the slot and gives it back, but nothing runs.
                if (videoClientTask != null && !_cancellationToken.IsCancellationRequested)
                {
                    await videoClientTask();
                }
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    Application.Current.Trace($"Warning", $"Camera command cancelled", 
                        videoClientTask?.Method?.Name);
                }
                else
                {
                    Application.Current.Trace($"Exception while executing Camera command with name : {videoClientTask?.Method?.Name}", e);
                }

                // The exception is not rethrown, so an awaiting caller completes normally and
                // learns of the failure only through this event.
                VideoClientTaskExceptionThrown?.Invoke(this, e);
            }
            finally
            {
                // Releasing only when the count is zero keeps the count from going above its
                // maximum of one.
                if (!_disposed && _videoClientTasksMutex?.CurrentCount == 0)
                {
                    _videoClientTasksMutex.Release();
                }
            }
        }

        /// <summary>
        /// Dispose class
        /// </summary>
        /// <param name="isDisposing">true if disposing else false</param>
        protected void Dispose(bool isDisposing)
        {
            // Set first so that calls to ExecuteAsync arriving during disposal stop at the
            // disposed check.
            _disposed = true;

            if (isDisposing)
            {
                _videoClientTasksCancellationTokenSource?.Cancel();
                _videoClientTasksCancellationTokenSource?.Dispose();
                _videoClientTasksCancellationTokenSource = null;

                // A held slot is given back before the semaphore is disposed.
                if(_videoClientTasksMutex?.CurrentCount == 0)
                {
                    _videoClientTasksMutex?.Release();
                }

                _videoClientTasksMutex?.Dispose();
                _videoClientTasksMutex = null;
            }
        }
    }
}
