/*
 * Describes a thumbnail request. It has an optional single time, optional start and end times, an
 * optional count and an optional timeout, and Width is non-nullable, so it always has a value.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Thumbnail request
    /// </summary>
    public interface IThumbnailRequest : IFieldObject
    {
        DateTime? Time { get; set; }

        DateTime? StartTime { get; set; }

        DateTime? EndTime { get; set; }

        int? Count { get; set; }

        int Width { get; set; }

        int? Timeout { get; set; }

    }
}
