// A stand-in for Xamarin.Essentials' Compass on this machine: a plain compass lying still. Its
// heading, in degrees from magnetic north, is read from the COMPASS_HEADING setting (an
// environment variable in invariant notation; north without it) while it is monitoring, and a
// reading is reported on the main thread when it starts and whenever the heading changes.
using System;
using System.Globalization;
using System.Threading;

namespace Xamarin.Essentials
{
    public enum SensorSpeed
    {
        Default,
        UI,
        Game,
        Fastest
    }

    public readonly struct CompassData
    {
        public CompassData(double headingMagneticNorth) => HeadingMagneticNorth = headingMagneticNorth;

        public double HeadingMagneticNorth { get; }
    }

    public class CompassChangedEventArgs : EventArgs
    {
        public CompassChangedEventArgs(CompassData reading) => Reading = reading;

        public CompassData Reading { get; }
    }

    public static class Compass
    {
        private const string HeadingSetting = "COMPASS_HEADING";
        private static readonly object Lock = new object();
        private static Timer _timer;
        private static double? _lastReported;

        public static bool IsMonitoring { get; private set; }

        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;

        public static void Start(SensorSpeed sensorSpeed, bool applyLowPassFilter)
        {
            lock (Lock)
            {
                IsMonitoring = true;
                _lastReported = null;
                _timer = new Timer(_ => Read(), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
            }
        }

        public static void Stop()
        {
            lock (Lock)
            {
                IsMonitoring = false;
                _timer?.Dispose();
                _timer = null;
            }
        }

        private static void Read()
        {
            double.TryParse(Environment.GetEnvironmentVariable(HeadingSetting), NumberStyles.Float, CultureInfo.InvariantCulture, out var heading);
            heading = (heading % 360 + 360) % 360;
            lock (Lock)
            {
                if (!IsMonitoring || _lastReported == heading)
                    return;
                _lastReported = heading;
            }

            MainThread.BeginInvokeOnMainThread(() => ReadingChanged?.Invoke(null, new CompassChangedEventArgs(new CompassData(heading))));
        }
    }
}
