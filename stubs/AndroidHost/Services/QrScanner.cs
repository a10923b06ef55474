// A stand-in for the phone's camera scanner on this machine: the camera reads the text of the
// QR_CODE environment variable; without one, the scan is cancelled.
using System;
using System.Threading.Tasks;
using Lantedor.Mobile.Interfaces.Services;

namespace AndroidHost
{
    public sealed class QrScanner : IQrScanningServiceImp
    {
        public Task<string> ScanAsync(string title)
        {
            var text = Environment.GetEnvironmentVariable("QR_CODE");
            MainActivity.Current?.Screen.WriteLine($"scan: {title} | {(string.IsNullOrEmpty(text) ? "cancelled" : text)}");
            return Task.FromResult(string.IsNullOrEmpty(text) ? null : text);
        }
    }
}
