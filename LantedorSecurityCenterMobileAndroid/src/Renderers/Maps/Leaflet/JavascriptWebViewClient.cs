using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using Android.Webkit;
using Android.OS;
using Android.Net.Http;
using Java.Security.Cert;
using PCertificate = Java.Security.Cert.Certificate;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Interfaces.Services;
using Prism;
using Xamarin.Forms;
using ByteArray = System.Byte[];

namespace Lantedor.SecurityCenterMobile.Android.Renderers.Maps.Leaflet
{
    public class JavascriptWebViewClient : WebViewClient
    {
        private HashSet<string> _checkedSites = new HashSet<string>();
        private readonly LeafletMapRenderer _renderer;
        private object _errorLock = new object();

        public JavascriptWebViewClient(LeafletMapRenderer renderer) : base()
        {
            _renderer = renderer;
#if DEBUG
            WebView.SetWebContentsDebuggingEnabled(true);
#endif
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            _renderer.OnPageFinished();
        }

        /// <summary>
        /// Called only when the WebView rejects a certificate. The connection proceeds only if the
        /// SHA-1 thumbprint of the presented certificate matches the one stored for the server; any
        /// other outcome, including an exception, cancels it.
        /// </summary>
        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            bool shouldAccept = false;
            try
            {
                //need to decode the certificate in DER Certificate format
                var bundle = SslCertificate.SaveState(error.Certificate);
                // SslCertificate keeps the DER bytes under this bundle key; if they are missing,
                // nothing is accepted.
                ByteArray derCert = bundle.GetByteArray("x509-certificate");

                if(derCert != null)
                {
                    var certFactory = CertificateFactory.GetInstance("X.509");
                    var cert = certFactory.GenerateCertificate(new MemoryStream(derCert));

                    var x509 = (Java.Security.Cert.X509Certificate)cert;
                    // Uppercase hex with no separators, so the stored thumbprint must be in that
                    // same form for the comparison to succeed.
                    var certHash = new System.Security.Cryptography.SHA1CryptoServiceProvider().ComputeHash(x509.GetEncoded()).Aggregate(new StringBuilder(), (sb, v) => sb.Append(v.ToString("X2"))).ToString();

                    var container = (Application.Current as PrismApplicationBase).Container as Lantedor.Mobile.Core.Container.IContainerProvider;
                    var certificateService = container.Resolve<ICertificateValidatorService>();

                    //getting the "base" server URI
                    var keyValue = new Uri(error.Url).GetLeftPart(UriPartial.Authority) + "/mobile";

                    if (certificateService.Certificates.TryGetValue(keyValue, out var certData) && certData?.Thumbprint?.Equals(certHash) == true)
                    {
                        shouldAccept = true;
                    }
                    else
                    {
                        Application.Current.Trace("Warning", "Certificate not trusted", "JavascriptWebViewClient, certificate from \"" + error.Url + "\" is not found or not trusted", null, nameof(OnReceivedSslError));
                    }
                }
            }
            catch (Exception ex)
            {
                Application.Current.Trace("Certificate error", "JavascriptWebViewClient, a certificate related error occured", ex, null, nameof(OnReceivedSslError));
            }
            finally
            {
                if (shouldAccept)
                {
                    handler.Proceed();
                }
                else
                {
                    handler.Cancel();
                }
            }
        }
    }
}
