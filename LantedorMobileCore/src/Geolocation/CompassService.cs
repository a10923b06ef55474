/*
 * Turns the device compass into a heading event and keeps the sensor running only while
 * HeadingChanged has handlers. The constructor hooks the static Compass.ReadingChanged, and
 * OnReadingChanged passes each reading's magnetic-north heading to the private delegate. The
 * accessors keep that delegate free of duplicates, start the compass when the first handler
 * arrives and stop it when the last one leaves.
 */
using Xamarin.Essentials;
using System.Linq;
using Xamarin.Forms;
using System;

namespace Lantedor.Mobile.Core.Geolocation
{
    class CompassService : ICompassService
    {
        private event EventHandler<double> _headingChangedDelegate;
        public event EventHandler<double> HeadingChanged
        {
            add
            {
                try
                {
                    // Adding the same handler twice keeps a single entry, so one removal always
                    // unsubscribes it.
                    if (_headingChangedDelegate == null
                        || !_headingChangedDelegate.GetInvocationList().Contains(value))
                    {
                        _headingChangedDelegate += value;
                    }
                    // Only the subscription that leaves exactly one handler starts the sensor, at
                    // UI speed with the low-pass filter flag set.
                    if (_headingChangedDelegate?.GetInvocationList().Count() == 1)
                    {
                        if (!Compass.IsMonitoring)
                        {
                            Compass.Start(SensorSpeed.UI, true);
                        }
                    }
                }
                catch (System.NotSupportedException ex)
                {
                    // Compass.Start throws NotSupportedException on devices without the sensor;
                    // listeners of this event get the exception instead of the subscriber.
                    this.NotSupportedExceptionHandler?.Invoke(this, ex);

                    Application.Current.TraceLocal("Compass feature not supported on this device", ex, this, nameof(HeadingChanged));
                }
            }
            remove
            {
                if (_headingChangedDelegate != null
                    && _headingChangedDelegate.GetInvocationList().Contains(value))
                {
                    _headingChangedDelegate -= value;
                }
                // Removing the last handler leaves the delegate null, which is the signal to stop
                // the sensor.
                if (_headingChangedDelegate == null)
                {
                    if (Compass.IsMonitoring)
                    {
                        Compass.Stop();
                    }
                }
            }
        }

        public event EventHandler<NotSupportedException> NotSupportedExceptionHandler;

        public CompassService()
        {
            Compass.ReadingChanged += OnReadingChanged;
        }

        void OnReadingChanged(object sender, CompassChangedEventArgs e)
        {
            _headingChangedDelegate?.Invoke(this, e.Reading.HeadingMagneticNorth);
        }
    }
}
