namespace Lantedor.Workspace.SecurityCenterClient
{
    /// <summary>
    /// What is remembered of a server the user accepted: its certificate's thumbprint.
    /// </summary>
    public sealed class ServerConnectionInfo
    {
        public string CertificateThumbprint { get; set; }
    }
}
