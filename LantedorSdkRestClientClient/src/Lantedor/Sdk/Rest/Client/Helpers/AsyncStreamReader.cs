using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Reads whole values from a stream: numbers in machine byte order, strings as an int length
    /// followed by UTF-8 bytes. A read that meets the end of the stream gives null or false.
    /// </summary>
    public class AsyncStreamReader : IDisposable
    {
        private readonly byte[] _buffer = new byte[4];

        public Stream Stream { get; private set; }

        public AsyncStreamReader(Stream stream)
        {
            Stream = stream;
        }

        public void Dispose()
        {
            Stream = null;
        }

        public async Task<int?> ReadIntAsync(CancellationToken cancellationToken = default)
        {
            if (await ReadStreamAsync(_buffer, 4, cancellationToken).ConfigureAwait(false))
            {
                return BitConverter.ToInt32(_buffer, 0);
            }
            return null;
        }

        public async Task<string> ReadStringAsync(CancellationToken cancellationToken = default)
        {
            var length = await ReadIntAsync(cancellationToken).ConfigureAwait(false);
            if (length == null || length < 0)
            {
                return null;
            }
            var bytes = new byte[length.Value];
            if (!await ReadStreamAsync(bytes, bytes.Length, cancellationToken).ConfigureAwait(false))
            {
                return null;
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Fills the first count bytes of the buffer; false when the stream ends before.
        /// </summary>
        public async Task<bool> ReadStreamAsync(byte[] buffer, int count, CancellationToken cancellationToken = default)
        {
            var read = await Stream.ReadAtLeastAsync(buffer.AsMemory(0, count), count, false, cancellationToken).ConfigureAwait(false);
            return read == count;
        }
    }
}
