/*
 * Draws the user's position as a flat marker on a Google map, driven by the MapUserLocationEffect
 * attached properties of the element. The GoogleMap arrives asynchronously, and positions set
 * before it arrives are dropped. The first position after that creates the marker; later positions
 * move it, and heading changes rotate it. When a MapUserLocationClearedEvent is published, the
 * marker is recreated at the last known position if the effect is enabled.
 */
using System;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Runtime;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Events;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lantedor.Mobile.UI.Android.Effects
{
	public class MapUserLocationEffectAndroid : PlatformEffect
	{
		GoogleMap _map;
		MapView _mapView;
		GeolocationPosition _lastPosition;
		MapUserLocationClearedEvent _mapUserLocationClearedEvent;
		Marker _userMarker;
		IEventAggregator _eventAggregator;

		protected override void OnAttached()
		{
			_mapView = (this.Control ?? this.Container) as MapView;
		
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					_mapView?.GetMapAsync( new OnMapReadyCallback()
					{
						MapReady = (map) =>
						{
							_map = map;
						},
					});
				}
				catch ( Exception )
				{
				}
			});

			_eventAggregator = this.GetService<IEventAggregator>();
			_mapUserLocationClearedEvent = _eventAggregator.GetEvent<MapUserLocationClearedEvent>();

			// Subscribed with the UI-thread option, because the handler removes and adds map
			// markers.
			_mapUserLocationClearedEvent.Subscribe(OnMapUserLocationClearedEvent, EventAggregator.CallOnUIThread);
		}

		protected override void OnDetached()
		{
			_mapUserLocationClearedEvent?.Unsubscribe(OnMapUserLocationClearedEvent);
			_mapUserLocationClearedEvent = null;
			_userMarker?.Remove();

			_mapView = null;
			_userMarker = null;
			_map = null;
		}

		protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(args);

			if (args.PropertyName == MapUserLocationEffect.GeolocationPositionProperty.PropertyName)
			{
				this.OnGeolocationPositionChanged(MapUserLocationEffect.GetGeolocationPosition(this.Element));
			}

			if (args.PropertyName == MapUserLocationEffect.HeadingProperty.PropertyName)
			{
				this.OnHeadingChanged(MapUserLocationEffect.GetHeading(this.Element));
			}
		}

		void OnMapUserLocationClearedEvent()
		{
			// Only a marker that already exists is replaced; it is re-added with the same icon and
			// anchor at _lastPosition.
			if (MapUserLocationEffect.GetIsEnabled(this.Element) && _userMarker != null)
			{
				_userMarker.Remove();
				var markerOptions = new MarkerOptions()
					.SetPosition(new LatLng(_lastPosition.Latitude, _lastPosition.Longitude))
					.Flat(true)
					.Anchor(0.5f, 0.8f)
					.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_user_dot));
				_userMarker = _map.AddMarker(markerOptions);
			}
		}

		void OnHeadingChanged(double heading)
		{
			// Heading is ignored until a position has arrived after the map became ready.
			if (_map == null || _lastPosition == null)
			{
				return;				
			}

			if (_userMarker != null)
			{
				_userMarker.Rotation = (float) heading;
			}
		}

		void OnGeolocationPositionChanged(GeolocationPosition position)
		{
			if (_map == null)
			{
				return;
			}

			// Stored only once the map exists, so the heading and cleared-event handlers see a
			// position only when a marker can be drawn.
			_lastPosition = position;

			if (_userMarker == null)
			{
				// The 0.8 vertical anchor pins the location near the bottom of the icon. Flat
				// keeps the marker lying on the map, so Rotation is measured against the map.
				var markerOptions = new MarkerOptions()
					.SetPosition(new LatLng(position.Latitude, position.Longitude))
					.Flat(true)
					.Anchor(0.5f, 0.8f)
					.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.map_user_dot));
				_userMarker = _map.AddMarker(markerOptions);
			}
			else
			{
				_userMarker.Position = new LatLng(position.Latitude, position.Longitude);
			}
		}

		T GetService<T>()
		{
			return new InstanceResolver<T>();
		}
	}
}
