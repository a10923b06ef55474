/*
 * Holds the client settings fetched from the directory authority endpoint that configure the
 * OidcClient for sign-in.
 */
namespace Lantedor.Mobile.Core.Services
{
    public class OpenIdAuthoritySignatureData
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Authority { get; set; }
        public string Scope { get; set; }
    }
}
