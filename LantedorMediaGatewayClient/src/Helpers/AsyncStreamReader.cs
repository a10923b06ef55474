/*
 * Reads fixed-size values from a stream asynchronously, looping until each value's full byte count
 * has arrived. The byte, int, DateTime and Guid readers all decode from one shared 16-byte scratch
 * buffer and return null when the stream ends first, so calls on one instance must not overlap.
 * The public ReadStreamAsync overload runs the same loop on a caller-supplied buffer.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Media.Gateway.Client.Helpers
{
    public class AsyncStreamReader : IDisposable
    {
        public Stream Stream { get; private set; }

        /// <summary>
        /// Sixteen bytes is the largest fixed read, a Guid.
        /// </summary>
        private byte[] _streamBuffer = new byte[16];

        public AsyncStreamReader(Stream stream)
        {
            Stream = stream;
        }

        public void Dispose()
        {
            // Only drops the reference; the wrapped stream is not disposed, so whoever created it
            // must close it.
            Stream = null;
        }

        public async Task<byte?> ReadByteAsync(CancellationToken? cancellationToken = null)
        {
            if (await ReadStreamAsync(Stream, _streamBuffer, 1, cancellationToken).ConfigureAwait(false))
            {
                return _streamBuffer[0];
            }
            return null;
        }

        public async Task<int?> ReadIntAsync(CancellationToken? cancellationToken = null)
        {
            if (await ReadStreamAsync(Stream, _streamBuffer, 4, cancellationToken).ConfigureAwait(false))
            {
                // BitConverter decodes the four bytes in the machine's byte order.
                return BitConverter.ToInt32(_streamBuffer, 0);
            }
            return null;
        }

        public async Task<DateTime?> ReadDateTimeAsync(CancellationToken? cancellationToken = null)
        {
            if (await ReadStreamAsync(Stream, _streamBuffer, 8, cancellationToken).ConfigureAwait(false))
            {
                long ticks = BitConverter.ToInt64(_streamBuffer, 0);
                // The eight bytes are read as a tick count and tagged UTC, with no conversion.
                DateTime dt = new DateTime(ticks, DateTimeKind.Utc);
                return dt;
            }
            return null;
        }

        public async Task<Guid?> ReadGuidAsync(CancellationToken? cancellationToken = null)
        {
            if (await ReadStreamAsync(Stream, _streamBuffer, 16, cancellationToken).ConfigureAwait(false))
            {
                return new Guid(_streamBuffer);
            }
            return null;
        }

        public Task<bool> ReadStreamAsync(byte[] buffer, int count, CancellationToken? cancellationToken)
        {
            return ReadStreamAsync(Stream, buffer, count, cancellationToken);
        }

        private async Task<bool> ReadStreamAsync(Stream stream, byte[] buffer, int count, CancellationToken? cancellationToken)
        {
            int bytesReceived = 0;

            while (bytesReceived < count)
            {
                int byteread;

                if (cancellationToken.HasValue)
                {
                    byteread = await stream.ReadAsync(buffer, bytesReceived, count - bytesReceived, cancellationToken.Value).ConfigureAwait(false);
                }
                else
                {
                    byteread = await stream.ReadAsync(buffer, bytesReceived, count - bytesReceived).ConfigureAwait(false);
                }

                // Stream.ReadAsync may return fewer bytes than asked, so the loop continues; zero
                // means end of stream, and false is returned with the buffer only partly filled.
                if (byteread == 0)
                {
                    return false;
                }

                bytesReceived += byteread;
            }
            return true;
        }
    }
}
