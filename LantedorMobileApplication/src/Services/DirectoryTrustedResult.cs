using Lantedor.Mobile.Interfaces.Data;

namespace Lantedor.Mobile.Application.Services
{
    /// <summary>
    /// What a check of a server address found.
    /// </summary>
    public sealed class DirectoryTrustedResult : IDirectoryTrustedResult
    {
        public bool IsDirectoryTrusted { get; set; }

        public bool IsDirectoryReachable { get; set; }

        public bool IsDirectoryWellFormed { get; set; }
    }
}
