using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interface
{
    /// <summary>
    /// Status of a Mobile role video
    /// </summary>
    public class MobileRoleVideoStatus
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
        /// List of video sessions
        /// </summary>
        public VideoStatus Videos { get; private set; } = new VideoStatus();

        /// <summary>
        /// List of cameras
        /// </summary>
        public MobileCamera Cameras { get; private set; } = new MobileCamera();

        /// <summary>
        /// One outgoing video stream to a mobile application; SubscriberCount above one indicates a
        /// stream shared by several clients.
        /// </summary>
        public class VideoSession
        {
            /// <summary>
            /// Unique session id
            /// </summary>
            public Guid Id { get; set; }

            /// <summary>
            /// Unique mobile application id
            /// </summary>
            public Guid MobileApplicationId { get; set; }

            /// <summary>
            /// Unique camera using this session
            /// </summary>
            public Guid CameraId { get; set; }

            /// <summary>
            /// Player State of the stream
            /// </summary>
            public String PlayerState { get; set; }

            /// <summary>
            /// Streaming State
            /// </summary>
            public String StreamingState { get; set; }

            /// <summary>
            /// Bitrate uploaded by this session
            /// </summary>
            public ulong BitRate { get; set; }
            /// <summary>
            /// Quality chosen
            /// </summary>
            public String Quality { get; set; }

            /// <summary>
            /// Media gateway url
            /// </summary>
            public String MediaGatewayUrl { get; set; }

            /// <summary>
            /// Number of clients
            /// </summary>
            public int SubscriberCount { get; set; }

            /// <summary>
            /// Session Information.
            /// </summary>
            public string FormatedOutput { get; set; }
    }
        /// <summary>
        /// Camera session information
        /// </summary>
        public class MobileCameraSession
        {
            /// <summary>
            /// Unique mobile application id
            /// </summary>
            public Guid MobileApplicationId { get; set; }

            /// <summary>
            /// Download Bitrate (bytes/s) used
            /// </summary>
            public double BitRate { get; set; }

            /// <summary>
            /// Session Information.
            /// </summary>
            public string FormatedOutput { get; set; }
        }

        /// <summary>
        /// Rates are aggregates in Mbit/s for the whole agent. The VideoSessions and
        /// SharedVideoSessions lists have private setters, so callers fill them in place rather
        /// than replacing them.
        /// </summary>
        public class VideoStatus
        {
            /// <summary>
            /// Total of Mbit/s uploaded
            /// </summary>
            public double TxRate { get; set; }

            /// <summary>
            /// Total of Mbit/s downloaded
            /// </summary>
            public double RxRate { get; set; }

            /// <summary>
            /// Maximum TxRate in MBits
            /// </summary>
            public double MaxTxRate { get; set; }

            /// <summary>
            /// Maximum RxRate in MBits
            /// </summary>
            public double MaxRxRate { get; set; }

            /// <summary>
            /// List of video session
            /// </summary>
            public List<VideoSession> VideoSessions { get; private set; } = new List<VideoSession>();

            /// <summary>
            /// List of shared video session
            /// </summary>
            public List<VideoSession> SharedVideoSessions { get; private set; } = new List<VideoSession>();

            /// <summary>
            /// Session limit reported alongside the counts, so clients can compare current load
            /// against capacity.
            /// </summary>
            public int MaxVideoSession { get; set; }
        }

        /// <summary>
        /// Camera uploads coming from mobile devices; RxRate is totalled over CameraSessions.
        /// </summary>
        public class MobileCamera
        {
            /// <summary>
            /// Total of Mbit/s uploaded
            /// </summary>
            public double RxRate { get; set; }

            /// <summary>
            /// Maximum RxRate in MBits
            /// </summary>
            public double MaxRxRate { get; set; }

            /// <summary>
            /// Camera sessions
            /// </summary>
            public List<MobileCameraSession> CameraSessions { get; private set; } = new List<MobileCameraSession>();
        }
    }
}
