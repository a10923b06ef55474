// A stand-in for Xamarin.Essentials' Compass on this machine: it has no compass, so starting
// one fails as on a phone without the sensor.
using System;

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
        public static bool IsMonitoring { get; private set; }

        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;

        public static void Start(SensorSpeed sensorSpeed, bool applyLowPassFilter) =>
            throw new FeatureNotSupportedException("This machine has no compass.");

        public static void Stop() => IsMonitoring = false;
    }
}
