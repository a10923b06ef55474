using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Lantedor.Sdk.Rest.Client.Connection
{
    /// <summary>The server certificate to accept or refuse, with its chain and the errors found.</summary>
    public class CertificateValidationData
    {
        public CertificateValidationData(X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A copy: the connection disposes of its certificate once the handshake is over.
            Certificate = certificate == null ? null : X509CertificateLoader.LoadCertificate(certificate.RawData);
            Chain = chain;
            Errors = sslPolicyErrors;
        }

        public X509Certificate2 Certificate { get; }

        public X509Chain Chain { get; }

        public SslPolicyErrors Errors { get; }

        public System.DateTime EffectiveDate => Certificate.NotBefore;

        public System.DateTime ExpirationDate => Certificate.NotAfter;

        public string IssuerName => Certificate.Issuer;

        public string Thumbprint => Certificate.Thumbprint;
    }

    /// <summary>Asks whether to accept the certificate of a server; a handler sets IsValid.</summary>
    public class ValidateCertificateEventArgs : System.EventArgs
    {
        public ValidateCertificateEventArgs(string serverUrl, CertificateValidationData certificateValidatationData)
        {
            ServerUrl = serverUrl;
            CertificateValidatationData = certificateValidatationData;
        }

        public string ServerUrl { get; }

        public CertificateValidationData CertificateValidatationData { get; }

        public bool IsValid { get; set; }
    }
}
