namespace Lantedor.Mobile.Video.VideoClientImplementations
{
    /// <summary>
    /// Enumerates the possible video feed start errors.
    /// </summary>
    public enum VideoFeedStartSourceError
    {
        /// <summary>
        /// None.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// HTTP 403 - Forbidden.
        /// </summary>
        FORBIDDEN,

        /// <summary>
        /// HTTP 404 - Not Found.
        /// </summary>
        NOT_FOUND,

        /// <summary>
        /// HTTP 500 - Internal Server Error.
        /// </summary>
        SERVER_ERROR,

        /// <summary>
        /// Unknown.
        /// </summary>
        UNKNOWN,
    }
}
