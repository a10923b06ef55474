using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Status of a Mobile role client
    /// </summary>
    public class MobileRoleClientStatus
    {
        /// <summary>
        /// Unique server id
        /// </summary>
        public Guid ServerId { get; set; }

        /// <summary>
        /// Agent application id
        /// </summary>
        public Guid AgentApplicationId { get; set; }

        /// <summary>
        /// Upper limit on sessions reported by this agent; MobileConfig documents 0 as unlimited
        /// for MaxClientSessions.
        /// </summary>
        public int MaxSessionsCount { get; set; }

        /// <summary>
        /// List of all Mobile Sessions
        /// </summary>
        public List<MobileSession> Sessions { get; set; } = new List<MobileSession>();

        /// <summary>
        /// List of all the suspended sessions
        /// </summary>
        public List<MobileSession> SuspendedSessions { get; set; } = new List<MobileSession>();

        /// <summary>
        /// One client connection as seen by the agent; instances appear in both Sessions and
        /// SuspendedSessions.
        /// </summary>
        public class MobileSession
        {
            /// <summary>
            /// Server token Id
            /// </summary>
            public string Id { get; set; }

            /// <summary>
            /// User id.
            /// </summary>
            public Guid User { get; set; }

            /// <summary>
            /// Device unique id.
            /// </summary>
            public Guid DeviceApplicationId { get; set; }

            /// <summary>
            /// Returns if the camera is active.
            /// </summary>
            public bool IsCameraActive { get; set; }

            /// <summary>
            /// Number of monitored entities (for log reasons)
            /// </summary>
            public int NumberOfMonitoredEntities { get; set; }

            /// <summary>
            /// Session Information.
            /// </summary>
            public string FormatedOutput { get; set; }

            /// <summary>
            /// List of active video session.
            /// </summary>
            public List<Guid> ActiveVideoSessions { get; set; } = new List<Guid>();
        }
    }
}
