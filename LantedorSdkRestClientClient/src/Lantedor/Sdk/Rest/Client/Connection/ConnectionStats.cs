/*
 * Tallies a connection's traffic. The two byte counters use atomic adds and reads, and the list of
 * call records is guarded by a lock on the list itself. Any thread may add, and readers get a
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    /// <summary>Counts what a connection sends and receives and the HTTP calls it makes.</summary>
    public class ConnectionStats
    {
        private long _sentBytes;
        private long _receivedBytes;
        private readonly List<HttpMethodStat> _methods = new List<HttpMethodStat>();

        public long SentBytes => Interlocked.Read(ref _sentBytes);

        public long ReceivedBytes => Interlocked.Read(ref _receivedBytes);

        /// <summary>The calls made, oldest first.</summary>
        public IReadOnlyList<HttpMethodStat> HttpMethods
        {
            // Returns a copy taken under the lock, so a caller can enumerate it while other
            // threads keep adding calls.
            get { lock (_methods) return _methods.ToArray(); }
        }

        public void AddSendByte(long count) => Interlocked.Add(ref _sentBytes, count);

        public void AddReceivedByte(long count) => Interlocked.Add(ref _receivedBytes, count);

        public void AddHttpMethod(string uri, string verb, string body, long received, DateTime start, DateTime end)
        {
            // The list itself is the lock object, and the HttpMethods getter takes the same lock.
            lock (_methods)
                _methods.Add(new HttpMethodStat { Uri = uri, Verb = verb, Body = body, Received = received, Start = start, End = end });
        }

        public class HttpMethodStat
        {
            public string Uri { get; set; }
            public string Verb { get; set; }
            public string Body { get; set; }
            public long Received { get; set; }
            public DateTime Start { get; set; }
            public DateTime End { get; set; }
        }
    }
}
