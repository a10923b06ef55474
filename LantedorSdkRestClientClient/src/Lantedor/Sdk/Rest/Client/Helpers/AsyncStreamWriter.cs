using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>
    /// Writes values to a stream in the form AsyncStreamReader reads them. Disposing it closes the
    /// stream, which ends a request body written through it.
    /// </summary>
    public class AsyncStreamWriter : IDisposable
    {
        public Stream Stream { get; private set; }

        public AsyncStreamWriter(Stream stream)
        {
            Stream = stream;
        }

        public Task WriteAsync(int value, CancellationToken cancellationToken = default)
        {
            var bytes = BitConverter.GetBytes(value);
            return Stream.WriteAsync(bytes, 0, bytes.Length, cancellationToken);
        }

        public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken = default)
        {
            return Stream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        public void Dispose()
        {
            Stream?.Dispose();
            Stream = null;
        }
    }
}
