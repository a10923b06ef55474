using System;

namespace Lantedor.Media.Gateway.Client.Common
{
    /// <summary>
    /// A play, pause, resume or frame step request for a stream.
    /// </summary>
    public class PlaybackCommand
    {
        public PlaybackCommandType CommandType { get; set; }
        public DateTime? SeekTime { get; set; }
        public double? Speed { get; set; }
        public int Generation { get; set; }
    }
}
