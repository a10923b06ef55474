using System;


namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Class containing rest service info
    /// </summary>
    public class RestServiceInfo: RestObject
    {
        /// <summary>
        /// The REST version
        /// </summary>
        public Version RestVersion
        {
            get
            {
                // The Version constructor throws if the field is null or not a dotted number like
                // "2.1".
                return new Version(GetField("RestVersion"));
            }
        }

        /// <summary>
        /// The Streaming service version
        /// </summary>
        public string SecurityCenterStreamingVersion
        {
            get
            {
                return GetField("SecurityCenterStreamingVersion");
            }
        }

        /// <summary>
        /// SecurityCenter version number
        /// </summary>
        public Version SecurityCenterVersion
        {
            get
            {
                return new Version(GetField("SecurityCenterVersion"));
            }
        }

        /// <summary>
        /// The path to the web service
        /// </summary>
        public string ApplicationPath
        {
            get
            {
                return GetField("ApplicationPath");
            }
        }

        /// <summary>
        /// The port number for HTTP
        /// </summary>
        public int HttpPort
        {
            get
            {
                // Any cast or missing-field behavior depends on GetField<T>; the getter adds no
                // handling of its own.
                return GetField<int>("HttpPort");
            }
        }

        /// <summary>
        /// The Port Number for HTTPs
        /// </summary>
        public int HttpsPort
        {
            get
            {
                return GetField<int>("HttpsPort");
            }
        }

        /// <summary>
        /// SSL is enabled or not
        /// </summary>
        public bool SslEnabled
        {
            get
            {
                return GetField<bool>("SslEnabled");
            }
        }

        /// <summary>
        /// Gets the current CPU Usage
        /// </summary>
        public float CpuAverage
        {
            get
            {
                return GetField<float>("CpuAverage");
            }
        }

        /// <summary>
        /// Gets the URI used for SignalR Communications
        /// </summary>
        public string SignalRUri
        {
            get
            {
                // When the server leaves out the SignalR entry, the endpoint falls back to the
                // REST server URL plus "/SignalR"; Client must be set first or this throws.
                if(!HasField("SignalR"))
                {
                    return $"{Client.Rest.RestServerUrl}/SignalR";
                }
                return GetField("SignalR");
            }
        }

        /// <summary>
        /// Directory GUID
        /// </summary>
        public Guid DirectoryGuid
        {
            get
            {
                return GetField<Guid>("DirectoryGuid");
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public RestServiceInfo() : base("v2")
        {

        }
    }
}
