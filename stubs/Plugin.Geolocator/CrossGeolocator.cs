// A stand-in for Plugin.Geolocator on this machine: it has no GPS, so the position is read
// from the GEOLOCATOR_POSITION setting (an environment variable, "latitude,longitude" or
// "latitude,longitude,altitude" in invariant notation). Without it, location is off.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();

        class SettingGeolocator : IGeolocator
        {
            const string PositionSetting = "GEOLOCATOR_POSITION";

            readonly object _lock = new object();
            Timer _timer;
            double _minimumDistance;
            Position _lastReported;
            bool _errorReported;

            public double DesiredAccuracy { get; set; } = 100;

            public bool IsListening => _timer != null;

            /// <summary>
            /// Always true in this stub, unlike Plugin.Geolocator, which reports whether the device
            /// has a location service at all.
            /// </summary>
            public bool IsGeolocationAvailable => true;

            public bool IsGeolocationEnabled => ReadPosition() != null;

            public event EventHandler<PositionEventArgs> PositionChanged;

            public event EventHandler<PositionErrorEventArgs> PositionError;

            public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(ReadPosition());

            /// <summary>
            /// The timeout and includeHeading are ignored in this stub, and the answer comes at
            /// once from the setting, whereas Plugin.Geolocator waits for a fix from the device, up
            /// to the timeout.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                token?.ThrowIfCancellationRequested();
                return Task.FromResult(ReadPosition() ?? throw new GeolocationException(GeolocationError.PositionUnavailable));
            }

            /// <summary>
            /// Reads the setting every minimum time and reports a position when it is the first
            /// one or lies at least the minimum distance from the last one reported.
            /// </summary>
            public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
            {
                if (minimumTime.TotalMilliseconds < 0)
                    throw new ArgumentOutOfRangeException(nameof(minimumTime));
                if (minimumDistance < 0)
                    throw new ArgumentOutOfRangeException(nameof(minimumDistance));

                // includeHeading and listenerSettings are ignored in this stub, unlike
                // Plugin.Geolocator, which passes them on to the platform's location service.
                lock (_lock)
                {
                    if (_timer != null)
                        throw new InvalidOperationException("This Geolocator is already listening");

                    _minimumDistance = minimumDistance;
                    _lastReported = null;
                    _errorReported = false;
                    var period = TimeSpan.FromMilliseconds(Math.Max(minimumTime.TotalMilliseconds, 1));
                    _timer = new Timer(_ => Poll(), null, TimeSpan.Zero, period);
                }
                return Task.FromResult(true);
            }

            public Task<bool> StopListeningAsync()
            {
                lock (_lock)
                {
                    _timer?.Dispose();
                    _timer = null;
                }
                return Task.FromResult(true);
            }

            void Poll()
            {
                var position = ReadPosition();
                lock (_lock)
                {
                    if (_timer == null)
                        return;

                    if (position == null)
                    {
                        if (_errorReported)
                            return;
                        _errorReported = true;
                    }
                    else
                    {
                        _errorReported = false;
                        if (_lastReported != null && _lastReported.CalculateDistance(position) * 1000 < _minimumDistance)
                            return;
                        _lastReported = position;
                    }
                }

                if (position == null)
                    PositionError?.Invoke(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
                else
                    PositionChanged?.Invoke(this, new PositionEventArgs(position));
            }

            static Position ReadPosition()
            {
                var parts = Environment.GetEnvironmentVariable(PositionSetting)?.Split(',');
                if (parts == null || parts.Length < 2 || parts.Length > 3)
                    return null;

                var values = new double[parts.Length];
                for (var i = 0; i < parts.Length; i++)
                {
                    if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                        return null;
                }

                return new Position(values[0], values[1]) { Altitude = values.Length == 3 ? values[2] : 0 };
            }
        }
    }
}
