using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>The last values written, up to a capacity; the oldest goes when a new one comes in a full buffer.</summary>
    public class RingBuffer<T>
    {
        private readonly Queue<T> _items;
        private readonly int _capacity;

        public RingBuffer(int capacity)
        {
            _capacity = capacity;
            _items = new Queue<T>(capacity);
        }

        public int Count => _items.Count;

        /// <summary>Room left before the buffer is full.</summary>
        public int Available => _capacity - _items.Count;

        public void Write(T item)
        {
            if (_items.Count == _capacity)
                _items.Dequeue();
            _items.Enqueue(item);
        }

        public T PeekFirst() => _items.Count == 0 ? default(T) : _items.Peek();

        public T PeekLast()
        {
            T last = default(T);
            foreach (var item in _items)
                last = item;
            return last;
        }

        public void Clear() => _items.Clear();
    }
}
