/*
 * Holds one thumbnail image as raw bytes together with the DateTime it belongs to; both values are
 * settable.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Thumbnail data
    /// </summary>
    public interface IThumbnailData : IFieldObject
    {
        DateTime Timestamp { get; set; }

        byte[] Thumbnail { get; set; }
    }
}
