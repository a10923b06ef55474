/*
 * Describes a tile plugin entity whose Field-tagged properties all carry the same FieldValidFlags
 * value. Context, ContextId, Url and UrlDisplayMode can be set, while File and the raw large and
 * small images are read-only through this interface.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Generic interface for the TilePlugin entity
    /// </summary>
    public interface ITilePluginEntity : IEntity
    {
        [Field("Context")]
        [FieldValidFlags(0x00000002)]
        string Context { get; set; }

        [Field("ContextId")]
        [FieldValidFlags(0x00000002)]
        Guid ContextId { get; set; }

        [Field("File")]
        [FieldValidFlags(0x00000002)]
        Guid File { get; }

        /// <summary>
        /// The raw images are exposed as strings, not as byte arrays.
        /// </summary>
        [Field("RawLargeImage")]
        [FieldValidFlags(0x00000002)]
        string RawLargeImage { get; }

        [Field("RawSmallImage")]
        [FieldValidFlags(0x00000002)]
        string RawSmallImage { get; }

        [Field("Url")]
        [FieldValidFlags(0x00000002)]
        string Url { get; set; }

        [Field("UrlDisplayMode")]
        [FieldValidFlags(0x00000002)]
        string UrlDisplayMode { get; set; }

    }
  
}
