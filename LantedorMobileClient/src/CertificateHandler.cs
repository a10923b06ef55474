/*
 * Lets a caller install, for the current thread, the certificate callbacks that
 * ValidateCertificates later uses. CreateContextSession builds a handler and stores it in a
 * thread-static slot that CurrentContext reads. Disposing the returned session empties that slot,
 * while disposing the handler drops its delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lantedor.Mobile.Client
{
    public class CertificateHandler : IDisposable
    {   
        public static CertificateHandler CurrentContext => ContextSession.CurrentContext;
        private Func<string, Task<bool>> _certificateValidationCallback;
        private Action _onTrusted;
        private Action _onRejected;

        private class ContextSession : IDisposable
        {
            /// <summary>
            /// Each thread has its own slot, so CurrentContext is null on any thread where no
            /// session has been created.
            /// </summary>
            [ThreadStatic]
            private static CertificateHandler _context;
            public static CertificateHandler CurrentContext => _context;

            public ContextSession(CertificateHandler context)
            {
                _context = context;
            }

            public void Dispose()
            {
                _context = null;
            }
        }

        public CertificateHandler(Func<string, Task<bool>> certificateValidationCallback, Action onTrusted, Action onRejected){
            _certificateValidationCallback = certificateValidationCallback;
            _onTrusted = onTrusted;
            _onRejected = onRejected;
        }

        public static IDisposable CreateContextSession(Func<string, Task<bool>> certificateValidationCallback, Action onTrusted, Action onRejected)
        {
            return new ContextSession(new CertificateHandler(certificateValidationCallback, onTrusted, onRejected));
        }

        internal async Task<bool> ValidateCertificates(List<string> urls)
        {
            // An empty list starts untrusted, so it yields false and calls onRejected without
            // invoking the callback.
            var trust = urls.Count > 0;
            var urlsInvariant = urls.ConvertAll(item => item.ToLowerInvariant());
            foreach (var url in urlsInvariant.Distinct())
            {
                trust &= await _certificateValidationCallback.Invoke(url);
                if (!trust)
                {
                    break;
                }
            }

            if (trust)
            {
                _onTrusted?.Invoke();
            }
            else
            {
                _onRejected?.Invoke();
            }

            return trust;
        }

        private string GetHostFromUrl(string url)
        {
            var indexOfHost = System.Text.RegularExpressions.Regex.Match(url, @"\/\/.+\/");
            var host = indexOfHost.Value.Replace("//", "").Replace("/", "");
            return host;
        }

        public void Dispose()
        {
            _certificateValidationCallback = null;
            _onTrusted = null;
            _onRejected = null;
        }
    }
}
