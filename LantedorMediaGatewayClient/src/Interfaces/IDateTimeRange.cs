using System;

namespace Lantedor.Media.Gateway.Client.Interfaces
{
    /// <summary>
    /// A span of time between two instants.
    /// </summary>
    public interface IDateTimeRange
    {
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        TimeSpan SpanBetweenBoundaries { get; }
    }
}
