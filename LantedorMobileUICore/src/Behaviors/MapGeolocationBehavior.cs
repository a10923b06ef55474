/*
 * Turns location fixes and compass readings into map camera requests for a Xamarin.Forms Map.
 * Fixes arrive through the IGeolocationListener callback. Each fix is Kalman-filtered by the
 * signal processing service, pushed to MapUserLocationEffect and, while tracking, turned into an
 * Effects.MapCamera. Compass readings arrive through the HeadingChanged event and rotate that
 * camera only in PositionAndHeading mode. Every camera is handed to MapCameraChangedCommand rather
 * than applied to the map here, and each new camera is derived from _lastMapCamera. ChangeState
 * switches the mode and replays the last position or heading, so the camera reacts at once.
 */
using System;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Lantedor.Mobile.Core.Mvvm;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Core.Services;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    /// <summary>
    /// Keeps the map camera on the user's filtered position and, in compass mode, turns it with
    /// travel heading when moving or compass heading when slow, until user interaction switches the
    /// mode to Disabled.
    /// </summary>
    public class MapGeolocationBehavior : BehaviorBase<Map>, IGeolocationListener
    {
        //Tilt angle in degree
        private const int PositionAndHeadingTilt = 40;
        /// <summary>
        /// Zoom radius sent with every tracking camera; RestoreMapCamera uses its own 300 m radius
        /// when tracking ends.
        /// </summary>
        private const int MaximalDistanceRadiusInMetersWhenTrackingUser = 150;
        //angle is in degree
        private const double HeadingChangedThreasholdInDegress = 3;
        //Speed in kilometer per hour, below 4 Km/h we are walking slower then that
        private const double SpeedMovingDelimiter = 4;
        //We are not stopped but moving slowly enough that the compass heading is preferred
        private const double NotMovingEpsilon = 0.25;

        /// <summary>
        /// Compass heading recorded the first time speed drops below NotMovingEpsilon after moving.
        /// A value of 0 means nothing is recorded yet; it is cleared when speed reaches
        /// SpeedMovingDelimiter or the mode becomes Disabled.
        /// </summary>
        private double _firstCompassHeadingAfterSlowingDown;

        /// <summary>
        /// Heading last applied to a camera by either handler. ShouldChangeHeading treats 0 as no
        /// heading yet, so the first reading after Disabled always rotates the camera.
        /// </summary>
        private double _lastMapCameraHeading;
        /// <summary>
        /// Raw compass reading, replayed by ChangeState when PositionAndHeading is entered.
        /// </summary>
        private double _lastHeadingReading;

        /// <summary>
        /// Unfiltered fix kept so ChangeState can replay it through UpdateUserLocation when
        /// Position mode is entered; the replay filters it again.
        /// </summary>
        private GeolocationPosition _lastPositionReading;
        /// <summary>
        /// Speed of the latest filtered fix, updated only while tracking and reset to 0 on
        /// Disabled.
        /// </summary>
        private double _lastSpeed;
        /// <summary>
        /// Set to true once a fix reaches SpeedMovingDelimiter. It is cleared only by a 45 degree
        /// compass turn while nearly stopped, or by Disabled. While it is true, compass readings do
        /// not rotate the camera.
        /// </summary>
        private bool _isCurrentlyMoving;

        /// <summary>
        /// TwoWay, so a Disabled value set by UserInteractionDisableGeolocation flows back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty GeolocationModeProperty = BindableProperty.Create(
            nameof(GeolocationMode),
            typeof(GeolocationMode),
            typeof(MapGeolocationBehavior),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnGeolocationModePropertyChanged);

        /// <summary>
        /// Runs for every value change, including changes made by a binding, which sets the value
        /// without going through the CLR setter. When the setter or
        /// UserInteractionDisableGeolocation has already called ChangeState, the new mode equals
        /// _currentTrackingState and this returns early, so the state change and camera restore are
        /// not repeated.
        /// </summary>
        private static void OnGeolocationModePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (MapGeolocationBehavior) bindable;
            var mode = (GeolocationMode) newValue;
            if (mode == behavior._currentTrackingState) return;

            behavior.ChangeState(mode);
            if (mode == GeolocationMode.Disabled)
            {
                behavior.RestoreMapCamera();
            }
        }

        /// <summary>
        /// Receives every Effects.MapCamera built by this behavior. Without a bound command,
        /// tracking only updates MapUserLocationEffect and the camera never moves.
        /// </summary>
        public static readonly BindableProperty MapCameraChangedCommandProperty = BindableProperty.Create(
            nameof(MapCameraChangedCommand),
            typeof(ICommand),
            typeof(MapGeolocationBehavior),
            default,
            BindingMode.TwoWay);


        private IGeolocationService _geolocationService;
        private ICompassService _compassService;
        private ISignalProcessingService _signalProcessingService;
        private IToastMessageService _toastService;

        /// <summary>
        /// Last camera sent to MapCameraChangedCommand. It is null until the first tracked fix and
        /// again after RestoreMapCamera; OnHeadingChanged does nothing to the camera while it is
        /// null.
        /// </summary>
        private Effects.MapCamera _lastMapCamera;
        /// <summary>
        /// Mode actually applied; it differs from the bindable value only between ChangeState and
        /// the following SetValue.
        /// </summary>
        private GeolocationMode _currentTrackingState;



        public ICommand MapCameraChangedCommand
        {
            get => (ICommand) GetValue(MapCameraChangedCommandProperty);
            set => SetValue(MapCameraChangedCommandProperty, value);
        }

        /// <summary>
        /// True for both tracking modes; the compass-only branches additionally check for
        /// PositionAndHeading.
        /// </summary>
        private bool _isTrackingUser => _currentTrackingState == GeolocationMode.Position ||
                                        _currentTrackingState ==
                                        GeolocationMode.PositionAndHeading;

        /// <summary>
        /// True to animate the next camera refresh, false otherwise
        /// </summary>
        private bool _shouldAnimatePosition = true;

        public GeolocationMode GeolocationMode
        {
            get => (GeolocationMode) GetValue(GeolocationModeProperty);
            set
            {
                if (value != GeolocationMode)
                {
                    // ChangeState runs before SetValue, so the property-changed callback finds the
                    // mode already applied and does nothing.
                    ChangeState(value);

                    if (value == GeolocationMode.Disabled)
                    {
                        RestoreMapCamera();
                    }

                    SetValue(GeolocationModeProperty, value);
                }
            }
        }
        #region IGeolocationListener impl

        /// <summary>
        /// Each fix from the geolocation service goes to UpdateUserLocation.
        /// </summary>
        public Action<GeolocationPosition> OnPositionUpdated => UpdateUserLocation;

        /// <summary>
        /// Asks for fixes at most every 50 ms, with no distance threshold.
        /// </summary>
        public int MinimumTimeBeforeUpdateInMS => 50;
        public int MinimumDistanceBeforeUpdateInMeters => 0;

        public bool NeedHeading => true;

        #endregion

        /// <summary>
        /// Same effect as binding GeolocationMode to Disabled, but without restoring the camera, so the
        /// view stays where the user left it.
        /// </summary>
        public void UserInteractionDisableGeolocation()
        {
            // ChangeState runs first, so the callback raised by SetValue sees Disabled already
            // applied and skips RestoreMapCamera.
            ChangeState(GeolocationMode.Disabled);
            SetValue(GeolocationModeProperty, GeolocationMode.Disabled);
        }

        #region Overrides

        protected override void OnAttachedTo(Map bindable)
        {
            base.OnAttachedTo(bindable);
            _geolocationService = GetService<IGeolocationService>();
            _compassService = GetService<ICompassService>();
            _signalProcessingService = GetService<ISignalProcessingService>();
            _toastService = GetService<IToastMessageService>();

            // Compass events are subscribed unconditionally. The geolocation listener is added
            // only when the service is available and enabled; otherwise
            // OnGeolocationEnabledChanged adds it later.
            _compassService.NotSupportedExceptionHandler += CompassServiceOnNotSupportedExceptionHandler;
            _compassService.HeadingChanged += OnHeadingChanged;
            _geolocationService.GeolocationEnabledChanged += OnGeolocationEnabledChanged;

            if (_geolocationService.IsAvailable && _geolocationService.IsEnabled)
            {
                _geolocationService.AddListener(this);
                MapUserLocationEffect.SetIsEnabled(AssociatedObject, true);
            }
        }

        protected override void OnDetachingFrom(Map bindable)
        {
            // Switching to Disabled first resets speed and heading state so a later reattach starts
            // clean.
            ChangeState(GeolocationMode.Disabled);
            _geolocationService.RemoveListener(this);
            _compassService.HeadingChanged -= OnHeadingChanged;
            _compassService.NotSupportedExceptionHandler -= CompassServiceOnNotSupportedExceptionHandler;
            _geolocationService.GeolocationEnabledChanged -= OnGeolocationEnabledChanged;

            MapUserLocationEffect.SetIsEnabled(AssociatedObject, false);

            base.OnDetachingFrom(bindable);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Keeps the listener registration and MapUserLocationEffect in step with the device's
        /// geolocation setting while the behavior is attached.
        /// </summary>
        private void OnGeolocationEnabledChanged(object sender, bool enabled)
        {
            if (enabled)
            {
                _geolocationService?.AddListener(this);
            }
            else
            {
                _geolocationService?.RemoveListener(this);
            }

            MapUserLocationEffect.SetIsEnabled(AssociatedObject, enabled);
        }

        private void CompassServiceOnNotSupportedExceptionHandler(object sender, NotSupportedException e)
        {
            _toastService.DisplayLongToast(Lantedor.Resources.ResourcesProvider.GetString("STE_MESSAGE_ERROR_COMPASS_NOT_SUPPORTED"));
        }

        /// <summary>
        /// Moves the camera when the user moves, only if in <see cref="GeolocationMode.Position"/>
        /// or <see cref="GeolocationMode.PositionAndHeading"/> mode
        /// </summary>
        private void UpdateUserLocation(GeolocationPosition position)
        {
            // A null fix is ignored, which also covers ChangeState(Position) before any fix has
            // arrived.
            if (position == null) return;

            _lastPositionReading = position;
            // From here on the filtered fix, not the raw one, drives both the location effect and
            // the camera.
            position = _signalProcessingService.GeolocationKalmanFiltering(position);
            MapUserLocationEffect.SetGeolocationPosition(AssociatedObject, position);

            if (_isTrackingUser)
            {
                _lastSpeed = position.Speed;
                // Example: a speed of 5 sets the moving flag. A speed of 2 leaves the flag as it
                // was, so a user who slows down keeps the GPS heading until OnHeadingChanged
                // clears the flag.
                var isMoving = _lastSpeed >= SpeedMovingDelimiter;
                if (isMoving)
                {
                    _isCurrentlyMoving = true;
                    _firstCompassHeadingAfterSlowingDown = 0;
                }

                // Heading and tilt carry over from the previous camera, or are 0 when there is
                // none. Position mode and slow PositionAndHeading updates therefore only pan the
                // camera.
                var heading = _lastMapCamera?.Heading ?? 0.0;
                var tilt = _lastMapCamera?.Tilt ?? 0;
                if (_currentTrackingState == GeolocationMode.PositionAndHeading &&
                    isMoving)
                {
                    // Example: with the camera at 90, a fix heading of 92 keeps 90, while 94
                    // rotates the camera to 94 and records it.
                    if (ShouldChangeHeading(position.Heading))
                    {
                        heading = position.Heading;
                        _lastMapCameraHeading = heading;
                    }

                    // Tilt becomes 40 on every moving PositionAndHeading fix, even when the
                    // heading is kept.
                    tilt = PositionAndHeadingTilt;
                }

                // Animated on the first update after Disabled, or when a flat camera (tilt 0) is
                // about to be tilted in PositionAndHeading mode; other updates move without
                // animation.
                var mapCamera = new Effects.MapCamera()
                {
                    Latitude = position.Latitude,
                    Longitude = position.Longitude,
                    Heading = heading,
                    Tilt = tilt,
                    MaxZoomRadiusInMeters = MaximalDistanceRadiusInMetersWhenTrackingUser,
                    Animated = _shouldAnimatePosition ||
                               (_lastMapCamera?.Tilt == 0 && _currentTrackingState ==
                                GeolocationMode.PositionAndHeading)
                };
                // Cleared here, so only one fix-driven update animates after each reset.
                _shouldAnimatePosition = false;
                _lastMapCamera = mapCamera;

                MapCameraChangedCommand?.Execute(mapCamera);
            }
        }

        /// <summary>
        /// Moves the camera when the user points in a new direction, only if in
        /// <see cref="GeolocationMode.PositionAndHeading"/> mode.
        /// Note that the compass is giving relative direction, so this only affects the camera heading
        /// </summary>
        private void OnHeadingChanged(object sender, double heading)
        {
            // Stored before any mode check, so ChangeState can replay it on entering
            // PositionAndHeading.
            _lastHeadingReading = heading;

            MapUserLocationEffect.SetHeading(AssociatedObject, heading);

            if (_currentTrackingState == GeolocationMode.PositionAndHeading)
            {
                // If we haven't received a geolocation position, no need to move the camera
                if (_lastMapCamera == null)
                {
                    return;
                }

                //If we were not moving (either slowing down or not walking), we make sure
                if (_isCurrentlyMoving && _lastSpeed < NotMovingEpsilon)
                {
                    if (_firstCompassHeadingAfterSlowingDown == 0)
                    {
                        _firstCompassHeadingAfterSlowingDown = heading;
                    }

                    // Example: with a reference of 100, a later reading of 150 differs by 50 and
                    // hands heading control to the compass; a reading of 130 differs by 30 and
                    // keeps the GPS heading.
                    if (Math.Abs(_firstCompassHeadingAfterSlowingDown - heading) >= 45)
                    {
                        _isCurrentlyMoving = false;
                    }
                }

                //If we are moving, no need to update since we're using the geolocation heading
                if (_isCurrentlyMoving || !ShouldChangeHeading(heading))
                {
                    return;
                }

                // Compass cameras keep the last position and always use tilt 40, so the first
                // compass rotation also tilts a flat camera.
                _lastMapCameraHeading = heading;
                // Animated when leaving a flat camera or right after a reset.
                // _shouldAnimatePosition is not cleared here, so it stays set until the next fix.
                var animated = _lastMapCamera.Tilt == 0 || _shouldAnimatePosition;
                var mapCamera = new Effects.MapCamera()
                {
                    Latitude = _lastMapCamera.Latitude,
                    Longitude = _lastMapCamera.Longitude,
                    Heading = heading,
                    Tilt = PositionAndHeadingTilt,
                    MaxZoomRadiusInMeters = MaximalDistanceRadiusInMetersWhenTrackingUser,
                    Animated = animated
                };
                _lastMapCamera = mapCamera;

                MapCameraChangedCommand?.Execute(mapCamera);
            }
        }

        #endregion

        /// <summary>
        /// Uses a plain absolute difference with no wrapping: 359 against 1 gives 358, so crossing
        /// north counts as a change.
        /// </summary>
        bool ShouldChangeHeading(double heading)
        {
            return Math.Abs(_lastMapCameraHeading - heading) >= HeadingChangedThreasholdInDegress ||
                   _lastMapCameraHeading == 0;
        }

        /// <summary>
        /// Single place where the mode is switched, used by both property paths, attach and detach,
        /// and user interaction.
        /// </summary>
        private void ChangeState(GeolocationMode userTrackingMode)
        {
            _currentTrackingState = userTrackingMode;
            switch (userTrackingMode)
            {
                case GeolocationMode.Disabled:
                    // The next tracking session then animates its first camera, accepts any first
                    // heading and starts as not moving.
                    _shouldAnimatePosition = true;
                    _lastMapCameraHeading = 0;
                    _lastSpeed = 0;
                    _firstCompassHeadingAfterSlowingDown = 0;
                    _isCurrentlyMoving = false;
                    break;
                case GeolocationMode.Position:
                    // Replays the last raw fix so the camera recentres at once; nothing happens if
                    // no fix has arrived yet.
                    UpdateUserLocation(_lastPositionReading);
                    break;
                case GeolocationMode.PositionAndHeading:
                    // Replays the last compass reading, which moves the camera only if a fix has
                    // already created _lastMapCamera; it does not recentre on position.
                    OnHeadingChanged(this, _lastHeadingReading);
                    break;
            }
        }

        /// <summary>
        /// Sends a flat, north-up camera at the last tracked position with a 300 m radius and
        /// ApplyEvenIfAnimating set; does nothing if no camera was ever sent.
        /// </summary>
        private void RestoreMapCamera()
        {
            if (_lastMapCamera == null) return;

            var mapCamera = new Effects.MapCamera()
            {
                Latitude = _lastMapCamera.Latitude,
                Longitude = _lastMapCamera.Longitude,
                Heading = 0,
                Tilt = 0,
                ZoomRadiusInMeters = 300,
                Animated = true,
                ApplyEvenIfAnimating = true
            };
            // Cleared so a later tracking session starts from heading and tilt 0, and compass
            // updates wait for a new fix.
            _lastMapCamera = null;

            MapCameraChangedCommand?.Execute(mapCamera);
        }

        /// <summary>
        /// Relies on InstanceResolver&lt;T&gt; converting implicitly to T.
        /// </summary>
        T GetService<T>()
        {
            return new InstanceResolver<T>();
        }
    }
}
