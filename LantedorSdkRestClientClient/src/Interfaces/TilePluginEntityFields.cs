namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// The TilePluginEntityFields
    /// </summary>
    public class TilePluginEntityFields : EntityFields
    {
        /// <summary> The ContextField </summary>
        public const string ContextField = "Context";

        /// <summary> The ContextIdField </summary>
        public const string ContextIdField = "ContextId";

        /// <summary> The FileField </summary>
        public const string FileField = "File";

        /// <summary> The RawLargeImageField </summary>
        public const string RawLargeImageField = "RawLargeImage";

        /// <summary> The RawSmallImageField </summary>
        public const string RawSmallImageField = "RawSmallImage";

        /// <summary> The UrlField </summary>
        public const string UrlField = "Url";

        /// <summary> The UrlDisplayModeField </summary>
        public const string UrlDisplayModeField = "UrlDisplayMode";
        /// <summary>
        /// Constructor
        /// </summary>
        public TilePluginEntityFields()
        { }

    }
}
