using System.Collections.Concurrent;

namespace Lantedor.Workspace.Common
{
    /// <summary>
    /// A queue that keeps at most its size of items, dropping the oldest.
    /// </summary>
    public sealed class FixedSizedQueue<T> : ConcurrentQueue<T>
    {
        private readonly object _lock = new object();

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        public int Size { get; }

        public new void Enqueue(T item)
        {
            lock (_lock)
            {
                base.Enqueue(item);
                while (Count > Size && TryDequeue(out _))
                {
                }
            }
        }
    }
}
