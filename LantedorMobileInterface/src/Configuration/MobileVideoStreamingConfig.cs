using System;

namespace Lantedor.Mobile.Interface.Configuration
{
    /// <summary>
    /// Mobile Video Streaming config
    /// </summary>
    public class MobileVideoStreamingConfig
    {
        /// <summary>
        /// Default Archiver
        /// </summary>
        public Guid DefaultArchiver { get; set; } = Guid.Empty;

        /// <summary>
        /// Default Area
        /// </summary>
        public Guid DefaultArea { get; set; } = new Guid("{00000000-0000-0000-0000-000000000007}");

        /// <summary>
        /// Port start index
        /// </summary>
        public int PortStartIndex { get; set; } = 9000;

        /// <summary>
        /// Port stop index
        /// </summary>
        public int PortStopIndex { get; set; } = 10000;

        /// <summary>
        /// Max sequence length in ms (0=continous record)
        /// </summary>
        public long MaxSequenceLength { get; set; } = (long)TimeSpan.FromMinutes(5).TotalMilliseconds;
    }
}
