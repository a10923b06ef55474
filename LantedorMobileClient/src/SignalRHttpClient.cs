/*
 * Lets the SignalR client's HTTP requests check the server certificate with a callback supplied by
 * the caller. Each handler the base class asks for gets that callback as its custom validation.
 */
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNet.SignalR.Client.Http;

namespace Lantedor.Mobile.Client
{
    /// <summary>
    /// The HTTP client of the SignalR transports, checking the server's certificate with the given
    /// callback.
    /// </summary>
    public class SignalRHttpClient : DefaultHttpClient
    {
        private readonly Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> _certificateValidationCallback;

        public SignalRHttpClient(Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> certificateValidationCallback)
        {
            _certificateValidationCallback = certificateValidationCallback;
        }

        protected override HttpMessageHandler CreateHandler()
        {
            // The callback's return value decides whether the connection proceeds: true accepts
            // the certificate whatever SslPolicyErrors reports.
            return new HttpClientHandler { ServerCertificateCustomValidationCallback = _certificateValidationCallback };
        }
    }
}
