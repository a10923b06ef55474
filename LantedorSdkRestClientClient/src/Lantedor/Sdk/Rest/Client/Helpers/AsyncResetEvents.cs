using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>A signal tasks can wait for; once set, every wait ends until it is reset.</summary>
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> _signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public void Set() => _signal.TrySetResult(true);

        public void Reset()
        {
            if (_signal.Task.IsCompleted)
                _signal = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        }

        public Task WaitAsync(CancellationToken token = default) => _signal.Task.WaitAsync(token);
    }

    /// <summary>A signal that lets one wait end each time it is set.</summary>
    public class AsyncAutoResetEvent
    {
        private readonly SemaphoreSlim _signal = new SemaphoreSlim(0, 1);

        public void Set()
        {
            lock (_signal)
            {
                if (_signal.CurrentCount == 0)
                    _signal.Release();
            }
        }

        public Task WaitAsync(CancellationToken token) => _signal.WaitAsync(token);
    }
}
