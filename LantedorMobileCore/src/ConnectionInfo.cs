using System;

namespace Lantedor.Mobile.Core
{
    /// <summary>
    /// Information about the connection to the server.
    /// </summary>
    public sealed class ConnectionInfo
    {
        /// <summary>
        /// The time for which a connection been disconnected.
        /// </summary>
        public TimeSpan DisconnectedTime { get; }

        /// <summary>
        /// The server load in percentage.
        /// </summary>
        public int ServerLoad { get; }

        /// <summary>
        /// Initializes an instance of <see cref="ConnectionInfo"/>.
        /// </summary>
        /// <param name="serverLoad">The server load at the moment of the session creation.</param>
        public ConnectionInfo(int serverLoad)
            : this(TimeSpan.Zero, serverLoad)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="ConnectionInfo"/>.
        /// </summary>
        /// <param name="disconnectedTime">Time for which a connection has been disconnected.</param>
        /// <param name="serverLoad">The server load at the moment of the session creation.</param>
        public ConnectionInfo(TimeSpan disconnectedTime, int serverLoad)
        {
            // No validation: negative times and loads outside 0 to 100 are stored as given.
            DisconnectedTime = disconnectedTime;
            ServerLoad = serverLoad;
        }

        /// <summary>
        /// Returns a <see cref="string"/> containing information about the connection status.
        /// </summary>
        /// <returns>Information about the connection status.</returns>
        public override string ToString()
        {
            // DisconnectedTime is not part of this text, so two instances differing only in it
            // print the same.
            return $"{GetType().Name}: ServerLoad={ServerLoad}";
        }
    }
}
