using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// The header of a JPEG frame: when it was taken and the generation it belongs to.
    /// </summary>
    public class JpegInformation
    {
        public DateTime Timestamp { get; }
        public int Generation { get; }

        public JpegInformation(DateTime timestamp, int generation)
        {
            Timestamp = timestamp;
            Generation = generation;
        }
    }
}
