/*
 * Models a tile plugin entity of the "TilePlugins" type; each property maps to a same-named field
 * read and written through the base entity's field accessors, and the EntityType attribute pairs
 * that type name with ITilePluginEntity and this class. Instances are either built empty with the
 * type name or wrapped around an existing IEntity from a service response.
 */
namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    using System;
    using Newtonsoft.Json.Linq;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Helpers;

    [EntityType
    (
        "TilePlugins",
        typeof(ITilePluginEntity),
        typeof(TilePluginEntity)
    )]
    public class TilePluginEntity : Entity, ITilePluginEntity
    {
        [Field("Context")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string Context
        {
            get => (string)GetField(nameof(Context));
            set => SetField((JToken)value, nameof(Context));
        }

        [Field("ContextId")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public Guid ContextId
        {
            // GetField<Guid> converts the stored field to a Guid, unlike the string properties,
            // which cast the raw field.
            get => GetField<Guid>(nameof(ContextId));
            set => SetField(value, nameof(ContextId));
        }

        /// <summary>
        /// File, RawLargeImage and RawSmallImage have only getters, so through this class they can
        /// be read but not assigned.
        /// </summary>
        [Field("File")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public Guid File
        {
            get => GetField<Guid>(nameof(File));
        }

        [Field("RawLargeImage")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string RawLargeImage
        {
            get => (string)GetField(nameof(RawLargeImage));
        }

        [Field("RawSmallImage")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string RawSmallImage
        {
            get => (string)GetField(nameof(RawSmallImage));
        }

        [Field("Url")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string Url
        {
            get => (string)GetField(nameof(Url));
            set => SetField((JToken)value, nameof(Url));
        }

        [Field("UrlDisplayMode")]
        [FieldValidFlags(FieldValidFlags.Name)]
        public string UrlDisplayMode
        {
            get => (string)GetField(nameof(UrlDisplayMode));
            set => SetField((JToken)value, nameof(UrlDisplayMode));
        }

        public TilePluginEntity() : base("TilePlugins")
        {
            // basic constructor
        }

        public TilePluginEntity(IEntity source) : base(source)
        {
            // Construct from service response
        }
    }
}
