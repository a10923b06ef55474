/*
 * Shares one device geolocation stream among many listeners. Adding or removing a listener
 * recomputes the smallest time and distance thresholds across all listeners, and the geolocator is
 * restarted when these change or it is not listening. Each incoming position is then filtered per
 * listener by that listener's own watcher. When the last listener leaves, listening stops and the
 * thresholds reset. Separately, a 4-second timer polls whether geolocation is enabled while
 * GeolocationEnabledChanged has subscribers, and raises that event on each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Lantedor.Mobile.Core.Extensions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Geolocation
{
    internal class GeolocationService : IGeolocationService
    {
        /// <summary>
        /// int.MaxValue marks "no listener". Any real threshold is lower, so the first listener
        /// added counts as a change.
        /// </summary>
        private const int DefaultTimeInMSBeforeUpdate = int.MaxValue;
        private const int DefaultDistanceInMetersBeforeUpdate = int.MaxValue;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so GeolocationEnabledChanged
        /// handlers are not called on the UI thread.
        /// </summary>
        private readonly System.Timers.Timer _locationEnabledTimer = new System.Timers.Timer(4000);

        /// <summary>
        /// Holds the last enabled state the timer saw; the event fires only when a poll reads a
        /// different value.
        /// </summary>
        private bool _lastGeolocationEnabledValue;

        /// <summary>
        /// Lets a new GetPositionAsync call cancel the fresh-fix request of an earlier call still
        /// waiting.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        private IList<IGeolocationListener> _listeners =
            new List<IGeolocationListener>();

        private object _geolocationChangedLock = new object();

        /// <summary>
        /// Holds one watcher per listener, kept in step with _listeners. Each watcher carries that
        /// listener's own time and distance counters.
        /// </summary>
        private IDictionary<IGeolocationListener, TriggerGeolocationUpdateWatcher> _watchers =
            new Dictionary<IGeolocationListener, TriggerGeolocationUpdateWatcher>();

        /// <summary>
        /// These are the minimums across all listeners, and RestartService passes them to the
        /// geolocator.
        /// </summary>
        private int _currentMinimalTimeInMSBeforeUpdate = DefaultTimeInMSBeforeUpdate;
        private int _currentMinimalDistanceInMetersBeforeUpdate = DefaultDistanceInMetersBeforeUpdate;

        public GeolocationService()
        {
            // Subscribed once here, so position events reach the watchers whenever the plugin is
            // listening.
            CrossGeolocator.Current.PositionChanged += OnPositionChanged;
            CrossGeolocator.Current.PositionError += OnPositionError;
            _locationEnabledTimer.Elapsed += CheckIfGeolocationIsEnabled;
        }

        public bool IsAvailable => CrossGeolocator.Current?.IsGeolocationAvailable ?? false;

        public bool IsEnabled => CrossGeolocator.Current?.IsGeolocationEnabled ?? false;

        public event EventHandler<GeolocationError> PositionError;

        /// <summary>
        /// Callers of this async void method cannot await it or see its failures, so exceptions are
        /// traced here. A listener already present is not added again, but the thresholds are still
        /// rechecked.
        /// </summary>
        public async void AddListener(IGeolocationListener listener)
        {
            if (!_listeners.Contains(listener))
            {
                _listeners.Add(listener);
                _watchers.Add(listener, new TriggerGeolocationUpdateWatcher(listener));
                // Gives the new listener a position right away instead of waiting for the
                // geolocator's next event.
                OnPositionChangedListenerAdded(listener)
                    .OnException(exc => Xamarin.Forms.Application.Current.Trace(
                        "Error while trying to give current position to new geolocation listener", exc,
                        methodName: nameof(AddListener)))
                    .FireAndForget();
            }
            try
            {
                await StartListeningIfNeeded();
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to restart Geolocation services with values given", e,
                    methodName: nameof(AddListener));
            }
        }

        /// <summary>
        /// Removing an unknown listener changes no state but still runs the stop or restart logic
        /// below.
        /// </summary>
        public async void RemoveListener(IGeolocationListener listener)
        {
            if (_listeners.Contains(listener))
            {
                _listeners.Remove(listener);
                if (_watchers.TryGetValue(listener, out var watcher))
                {
                    _watchers.Remove(listener);
                    watcher?.Dispose();
                }
            }

            if (!_listeners.Any())
            {
                // The reset is done directly and gives the same sentinels that UpdateOptimalTime
                // and UpdateOptimalDistance produce for no listeners, so the next AddListener
                // registers a change and restarts listening.
                _currentMinimalTimeInMSBeforeUpdate = int.MaxValue;
                _currentMinimalDistanceInMetersBeforeUpdate = int.MaxValue;
                CrossGeolocator.Current.StopListeningAsync()
                    .OnException(exc => Xamarin.Forms.Application.Current.Trace(
                        "Unable to stop Geolocation services", exc,
                        methodName: nameof(RemoveListener)))
                    .FireAndForget();
            }
            else
            {
                try
                {
                    await StartListeningIfNeeded();
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to restart Geolocation services with values given",
                        e, methodName: nameof(RemoveListener));
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no position is obtained or any step fails.
        /// </summary>
        public async Task<GeolocationPosition> GetPositionAsync()
        {
            try
            {
                // The previous source is cancelled before it is replaced, so an earlier call still
                // waiting on its fresh fix is stopped.
                _tokenSource?.Cancel();
                _tokenSource?.Dispose();
                _tokenSource = new CancellationTokenSource();
                // The last known fix is preferred; a fresh fix is requested, with a 25 s timeout,
                // only when none exists.
                var position = await CrossGeolocator.Current.GetLastKnownLocationAsync()
                               ?? await CrossGeolocator.Current.GetPositionAsync(
                                   TimeSpan.FromSeconds(25),
                                   _tokenSource.Token);
                if (position != null)
                {
                    return new GeolocationPosition(position);
                }

                // A null position is treated as geolocation being disabled and is traced as an
                // Unauthorized error rather than thrown.
                Xamarin.Forms.Application.Current.Trace(
                    "Mobile tracking not enabled, Geolocation seems to be disabled on this device",
                    new Plugin.Geolocator.Abstractions.GeolocationException(
                        Plugin.Geolocator.Abstractions.GeolocationError.Unauthorized),
                    methodName: nameof(GetPositionAsync));
            }
            catch (Exception exc)
            {
                Xamarin.Forms.Application.Current.Trace("Unable to get Geolocation position", exc,
                    methodName: nameof(GetPositionAsync));
            }

            return null;
        }

        /// <summary>
        /// Custom accessors keep each handler subscribed at most once and tie the polling timer to
        /// the number of subscribers. The lock serializes concurrent adds and removes.
        /// </summary>
        public event EventHandler<bool> GeolocationEnabledChanged
        {
            add
            {
                lock (_geolocationChangedLock)
                {
                    // A new handler is invoked at once with the current state, inside the lock, so
                    // it does not need to poll for the initial value.
                    if (_geolocationEnabledChangedDelegate?.GetInvocationList()
                            .Contains(value) != true)
                    {
                        _geolocationEnabledChangedDelegate += value;
                        // call with current value
                        value?.Invoke(this, IsEnabled);
                    }

                    // Exactly one handler after adding means polling has just become needed. The
                    // baseline is read now so the first tick compares against the current state.
                    if (_geolocationEnabledChangedDelegate?.GetInvocationList().Count() == 1)
                    {
                        // start timer
                        _locationEnabledTimer.Start();
                        _lastGeolocationEnabledValue = IsEnabled;
                    }
                }
            }
            remove
            {
                lock (_geolocationChangedLock)
                {
                    if (_geolocationEnabledChangedDelegate?.GetInvocationList()
                            .Contains(value) == true)
                    {
                        _geolocationEnabledChangedDelegate -= value;
                    }

                    // Polling stops once no handlers remain, and a delegate removed down to null
                    // counts as zero.
                    if ((_geolocationEnabledChangedDelegate?.GetInvocationList().Count() ?? 0) == 0)
                    {
                        _locationEnabledTimer.Stop();
                    }
                }
            }
        }

        private event EventHandler<bool> _geolocationEnabledChangedDelegate;

        /// <summary>
        /// Runs fire-and-forget from AddListener. The listener receives null when GetPositionAsync
        /// could not get a position.
        /// </summary>
        private async Task OnPositionChangedListenerAdded(IGeolocationListener listener)
        {
            var position = await GetPositionAsync();
            listener.OnPositionUpdated?.Invoke(position);
        }

        /// <summary>
        /// When geolocation is unavailable or disabled, the method only reports
        /// UnableToStartService and does not start.
        /// </summary>
        private async Task StartListeningAsync(int minimalTimeInMS, int minimalDistanceInMeters, bool needHeading)
        {
            if (!CrossGeolocator.Current.IsGeolocationAvailable || !CrossGeolocator.Current.IsGeolocationEnabled)
            {
                PositionError?.Invoke(this, GeolocationError.UnableToStartService);
                return;
            }
            // Accuracy is a quarter of the distance threshold using integer division: 10 m gives
            // 2, and anything under 4 m gives 0.
            CrossGeolocator.Current.DesiredAccuracy = minimalDistanceInMeters / 4;
            try
            {
                // The platform filters use the smallest thresholds of all listeners, so listeners
                // with larger thresholds are then filtered by their watchers.
                await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromMilliseconds(minimalTimeInMS),
                    minimalDistanceInMeters, needHeading,
                    new ListenerSettings
                    {
                        AllowBackgroundUpdates = false,
                        DeferralTime = TimeSpan.FromMilliseconds(minimalTimeInMS),
                        DeferLocationUpdates = true,
                        ActivityType = ActivityType.Other,
                        DeferralDistanceMeters = minimalDistanceInMeters,
                        PauseLocationUpdatesAutomatically = true
                    });
            }
            catch (Exception exc)
            {
                PositionError?.Invoke(this, GeolocationError.UnableToStartService);
                Xamarin.Forms.Application.Current.Trace("Unable to start Geolocation services", exc,
                    methodName: nameof(StartListeningAsync));
            }
        }

        /// <summary>
        /// Every watcher is given every position, so listeners that are not notified still advance
        /// their time and distance counters.
        /// </summary>
        private void OnPositionChanged(object sender, PositionEventArgs e)
        {
            foreach (var listener in _watchers)
            {
                var watcher = listener.Value;
                if (watcher.ShouldTriggerPositionUpdate(e.Position))
                {
                    listener.Key?.OnPositionUpdated(new GeolocationPosition(e.Position));
                }
            }
        }

        /// <summary>
        /// The plugin error is forwarded in translated form, and listening is then restarted with
        /// the current thresholds.
        /// </summary>
        private void OnPositionError(object sender, PositionErrorEventArgs e)
        {
            PositionError?.Invoke(this, e.Error.ToGenGeolocationError());
            RestartService().OnException(exc => Xamarin.Forms.Application.Current.Trace(
                    "Unable to Restart Geolocation Service", exc, methodName: nameof(OnPositionError))
                )
                .FireAndForget();
        }

        /// <summary>
        /// Both updates are stored in locals before the || test so that both always run;
        /// short-circuiting would otherwise skip the distance update.
        /// </summary>
        private async Task StartListeningIfNeeded()
        {
            var timeUpdated = UpdateOptimalTime();
            var distanceUpdated = UpdateOptimalDistance();
            if (timeUpdated || distanceUpdated || !CrossGeolocator.Current.IsListening)
            {
                try
                {
                    await RestartService();
                }
                catch (Exception exc)
                {
                    Xamarin.Forms.Application.Current.Trace(
                        "Unable to Restart Geolocation Service", exc, methodName: nameof(StartListeningIfNeeded));
                }
            }
        }

        /// <summary>
        /// Stops listening if active, then starts again with heading requested if any listener
        /// needs it. The start is fire-and-forget, so this task completes before listening has
        /// begun.
        /// </summary>
        private async Task RestartService()
        {
            if (CrossGeolocator.Current.IsListening)
            {
                try
                {
                    await CrossGeolocator.Current.StopListeningAsync();
                }
                catch (Exception exc)
                {
                    Xamarin.Forms.Application.Current.Trace("Unable to stop Geolocation Service", exc,
                        methodName: nameof(RestartService));
                }
            }

            StartListeningAsync(_currentMinimalTimeInMSBeforeUpdate, _currentMinimalDistanceInMetersBeforeUpdate,
                    _listeners.Where(list => list.NeedHeading).Any())
                .OnException(exc =>
                {
                    // Covers exceptions that escape StartListeningAsync's own handling, such as
                    // those from its availability checks.
                    PositionError?.Invoke(this, GeolocationError.UnableToStartService);
                    Xamarin.Forms.Application.Current.Trace("Unable to start Geolocation Service", exc,
                        methodName: nameof(RestartService));
                })
                .FireAndForget();
        }

        /// <summary>
        /// Example: listeners wanting 5000 ms and 2000 ms give 2000. The method returns true only
        /// when the minimum differs from the previous value.
        /// </summary>
        private bool UpdateOptimalTime()
        {
            var value = _currentMinimalTimeInMSBeforeUpdate;

            if (_listeners.Count == 0)
            {
                _currentMinimalTimeInMSBeforeUpdate = DefaultTimeInMSBeforeUpdate;
            }
            else
            {
                _currentMinimalTimeInMSBeforeUpdate =
                    _listeners.Select(listener => listener.MinimumTimeBeforeUpdateInMS)
                        .Min();
            }

            return value != _currentMinimalTimeInMSBeforeUpdate;
        }

        /// <summary>
        /// Works the same way for meters: thresholds of 50 and 10 give 10.
        /// </summary>
        private bool UpdateOptimalDistance()
        {
            var value = _currentMinimalDistanceInMetersBeforeUpdate;
            if (_listeners.Count == 0)
            {
                _currentMinimalDistanceInMetersBeforeUpdate = DefaultDistanceInMetersBeforeUpdate;
            }
            else
            {
                _currentMinimalDistanceInMetersBeforeUpdate = _listeners
                    .Select(listener =>
                        listener.MinimumDistanceBeforeUpdateInMeters)
                    .Min();
            }

            return value != _currentMinimalDistanceInMetersBeforeUpdate;
        }

        private void CheckIfGeolocationIsEnabled(object sender, ElapsedEventArgs e)
        {
            if (_lastGeolocationEnabledValue != IsEnabled)
            {
                // The event passes the newly read state, so handlers receive the value after the
                // transition.
                _lastGeolocationEnabledValue = IsEnabled;
                _geolocationEnabledChangedDelegate?.Invoke(this, _lastGeolocationEnabledValue);
            }
        }
    }
}
