using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Mobile.Client.Model
{
    /// <summary>
    /// What a server answers on /serverInfo: its load, lower being better, and the thumbprint of its
    /// certificate.
    /// </summary>
    public class ServerInfo
    {
        public int Load { get; private set; }

        public string CertificateThumbprint { get; private set; }

        /// <summary>
        /// Null when the body is not a JSON object.
        /// </summary>
        public static ServerInfo FromResponse(IRestResponse response)
        {
            var json = response.Get();
            if (json == null)
            {
                return null;
            }
            return new ServerInfo
            {
                Load = json.SelectIntToken(nameof(Load)) ?? 0,
                CertificateThumbprint = json.SelectStringToken(nameof(CertificateThumbprint))
            };
        }
    }
}
