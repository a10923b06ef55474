// A stand-in for the Android 24-hour setting on this machine: the time format of the current
// culture.
using System.Globalization;
using Lantedor.Mobile.Windows.Controls.Services;

namespace AndroidHost
{
    public sealed class NativeTimeFormatService : INativeTimeFormatService
    {
        public bool CheckIs24TimeFormat() => CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
    }
}
