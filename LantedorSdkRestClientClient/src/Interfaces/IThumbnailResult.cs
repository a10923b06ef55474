/*
 * Holds one camera thumbnail result: the image bytes, its timestamp, the latest frame time and a
 * context Guid, each settable.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;


namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Thumbnail result
    /// </summary>
    public interface IThumbnailResult : IFieldObject
    {

        Guid Camera { get; set; }

        DateTime Timestamp { get; set; }

        byte[] Thumbnail { get; set; }

        Guid Context { get; set; }

        DateTime LatestFrame { get; set; }
    }
}
