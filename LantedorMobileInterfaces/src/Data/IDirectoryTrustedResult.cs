namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Directory trusted result model.
    /// </summary>
    public interface IDirectoryTrustedResult
    {
        /// <summary>
        /// For Server certificate only: Is the tls client certificate trusted by the directory or not.
        /// </summary>
        bool IsDirectoryTrusted { get; }

        /// <summary>
        /// Does the service returned a valid http result with content (even if empty).
        /// </summary>
        bool IsDirectoryReachable { get; }

        /// <summary>
        /// Is the Directory well formed.
        /// </summary>
        bool IsDirectoryWellFormed { get; }
    }
}
