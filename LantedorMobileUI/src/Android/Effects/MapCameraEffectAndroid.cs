/*
 * Keeps a Google map's camera in step with the MapCameraEffect attached properties of a
 * Xamarin.Forms map. OnAttached finds the native MapView and asks for its GoogleMap. Each
 * MapCamera set on the element goes through OnMapCameraChanged. That method either holds the
 * camera until the map is ready or hands it to ApplyMapCamera, which moves or animates the native
 * camera. Every native camera change is written back as a MapSpan computed from the screen
 * corners, so shared code can read the visible region. Only one animation runs at a time, unless a
 * request asks to interrupt it.
 */
using System;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Runtime;
using Android.Util;
using Lantedor.Mobile.UI.Core.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Point = Android.Graphics.Point;

namespace Lantedor.Mobile.UI.Android.Effects
{
	public class MapCameraEffectAndroid : PlatformEffect
	{
		const int MinimalAnimationTimeInMS = 50;
		const int TimeAdjustementFactor = 200;
		const int ZoomAdjustementWidthReference = 40075004;

		GoogleMap _map;
		MapView _mapView;
		/// <summary>
		/// True from the start of an animated move until the listener reports finish or cancel;
		/// while it is set, requests without ApplyEvenIfAnimating are dropped.
		/// </summary>
		bool _isAnimatingCamera;
		/// <summary>
		/// Last camera seen in OnMapCameraChange; GetNativeMapSpan needs it together with the last
		/// projection.
		/// </summary>
		CameraPosition _lastPosition;
		Projection _lastProjection;
		/// <summary>
		/// A camera requested before GetMapAsync delivered the map; MapReady applies it once, and
		/// ApplyMapCamera clears it.
		/// </summary>
		MapCamera _mapCameraToApplyWhenMapWillBeReady;

		protected override void OnAttached()
		{
			_mapView = (this.Control ?? this.Container) as MapView;

			// Publishes the first span, which falls back to the Forms VisibleRegion because no
			// camera change has been seen yet. The next line stops the Forms map from moving back
			// to its last region on layout changes, which would override cameras applied here.
			MapCameraEffect.SetMapSpan(this.Element, GetNativeMapSpan());
			((Element as Xamarin.Forms.Maps.Map).MoveToLastRegionOnLayoutChange) = false;

			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					_mapView?.GetMapAsync(new OnMapReadyCallback()
					{
						MapReady = (map) =>
						{
							_map = map;
							_map.CameraChange += OnMapCameraChange;

							// A camera set before the map existed is applied now, so that request
							// is not lost.
							if (_mapCameraToApplyWhenMapWillBeReady != null)
								ApplyMapCamera(_mapCameraToApplyWhenMapWillBeReady);
						}
					});
				}
				catch (Exception)
				{
				}
			});
		}

		void OnMapCameraChange(object sender, GoogleMap.CameraChangeEventArgs cameraChangeArgs)
		{
			_lastPosition = cameraChangeArgs.Position;
			_lastProjection = _map?.Projection;
			MapCameraEffect.SetMapSpan(this.Element, GetNativeMapSpan());
		}

		protected override void OnDetached()
		{
			_mapCameraToApplyWhenMapWillBeReady = null;
			// Clears the published span so the element does not keep a stale region after detach.
			MapCameraEffect.SetMapSpan(this.Element, null);
			_lastPosition = null;

			if (_map != null)
			{
				_map.CameraChange -= OnMapCameraChange;
			}

			_mapView = null;
			_map = null;
		}

		protected override void OnElementPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(args);

			if (args.PropertyName == MapCameraEffect.MapCameraProperty.PropertyName)
			{
				this.OnMapCameraChanged(MapCameraEffect.GetMapCamera(this.Element));
			}
		}

		Xamarin.Forms.Maps.MapSpan GetNativeMapSpan()
		{
			// Until the first native camera change, the region the Forms map reports is used
			// instead.
			if (_lastPosition == null || _map == null || _lastProjection == null)
			{
				return (this.Element as Xamarin.Forms.Maps.Map)?.VisibleRegion;
			}

			int dx = this.Control.Width;
			int dy = this.Control.Height;
			LatLng topLeftCorner = _lastProjection.FromScreenLocation(new Point(0, 0));
			LatLng topRightCorner = _lastProjection.FromScreenLocation(new Point(dx, 0));
			LatLng bottomLeftCorner = _lastProjection.FromScreenLocation(new Point(0, dy));
			LatLng bottomRightCorner = _lastProjection.FromScreenLocation(new Point(dx, dy));

			// Takes the larger span of the two diagonals, so a tilted or rotated view, whose
			// corners no longer line up with latitude and longitude lines, is measured by its
			// wider diagonal.
			double deltaLatitude = Math.Max(Math.Abs(topLeftCorner.Latitude - bottomRightCorner.Latitude), Math.Abs(topRightCorner.Latitude - bottomLeftCorner.Latitude));
			double deltaLongitude = Math.Max(Math.Abs(topLeftCorner.Longitude - bottomRightCorner.Longitude), Math.Abs(topRightCorner.Longitude - bottomLeftCorner.Longitude));

			return new Xamarin.Forms.Maps.MapSpan(new Xamarin.Forms.Maps.Position(_lastPosition.Target.Latitude, _lastPosition.Target.Longitude), deltaLatitude, deltaLongitude);
		}

		void ApplyMapCamera(MapCamera mapCamera)
		{
			// Clearing first means a held camera is applied at most once.
			_mapCameraToApplyWhenMapWillBeReady = null;
			double latitude = mapCamera.Latitude;
			double longitude = mapCamera.Longitude;
			LatLng latLng = new LatLng(latitude, longitude);
			double zoomLevel = _map.CameraPosition.Zoom;

			// MaxZoomRadiusInMeters takes precedence. ZoomRadiusInMeters is read only when the max
			// is 0, and when both are 0 the current zoom is kept.
			if (mapCamera.MaxZoomRadiusInMeters != 0)
			{
				//To use the max zoom radius value, zoomratio must be greater than _map.CameraPosition.Zoom,
				// ZoomOut greater than max radius so apply max zoom radius value
				double zoomMax = ConvertZoomLevel(latitude, mapCamera.MaxZoomRadiusInMeters);
				// Higher zoom levels are closer in, so this branch can only zoom in: it acts when
				// the current view is wider than the max radius and leaves a closer zoom as it is.
				if (zoomMax > _map.CameraPosition.Zoom)
				{
					zoomLevel = zoomMax;
				}
			}
			else if (mapCamera.ZoomRadiusInMeters != 0)
			{
				zoomLevel = ConvertZoomLevel(latitude, mapCamera.ZoomRadiusInMeters);
			}

			CameraPosition cameraPosition = new CameraPosition.Builder()
				.Target(latLng)
				.Tilt((float)mapCamera.Tilt)
				.Zoom((float)zoomLevel)
				.Bearing((float)mapCamera.Heading).Build();
			CameraUpdate newPositionCamera = CameraUpdateFactory.NewCameraPosition(cameraPosition);

			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					// A request that arrives during an animation is dropped, not queued, unless it
					// opts in.
					if (_isAnimatingCamera && mapCamera.ApplyEvenIfAnimating == false)
					{
						return;
					}

					if (mapCamera.Animated == true)
					{
						_isAnimatingCamera = true;

						float[] results = new float[3];
						Location.DistanceBetween(latitude, longitude, _map.CameraPosition.Target.Latitude, _map.CameraPosition.Target.Longitude, results);
						float deltaDistanceInMeters = results[0];

						// Each factor grows logarithmically with its change; the distance and tilt
						// factors are truncated to int, but the zoom factor is not. Example: a
						// 1000 m move gives (int)ln(101) = 4, an unchanged tilt gives 0 and one
						// zoom step gives ln 3 ≈ 1.10, so the factor is 4 and the duration is
						// 200*4+50 = 850 ms.
						int moveDistanceFactor = (int) Math.Log(1 + deltaDistanceInMeters / 10.0, Math.E);
						float deltaTilt = Math.Abs(mapCamera.Tilt - _map.CameraPosition.Tilt);
						int tiltFactor = (int) Math.Log(1 + deltaTilt / 3.0, Math.E);
						float deltaZoom = Math.Abs(cameraPosition.Zoom - _map.CameraPosition.Zoom);
						double zoomFactor = Math.Log(1 + 2 * deltaZoom, Math.E);

						double factor = Math.Max(moveDistanceFactor, Math.Max(tiltFactor, zoomFactor));

						double durationInMS = TimeAdjustementFactor * factor + MinimalAnimationTimeInMS;
						// The listener clears _isAnimatingCamera on both finish and cancel, so an
						// interrupted animation does not block later requests.
						_map.AnimateCamera(newPositionCamera, (int) durationInMS, new MapAnimationListener()
						{
							Finished = () =>
							{
								_isAnimatingCamera = false;
							}
						});
					}
					else
					{
						_map.MoveCamera(newPositionCamera);
					}
				}
				catch (Exception)
				{
				}
			});
		}

		void OnMapCameraChanged(MapCamera mapCamera)
		{
			if (_map == null)
			{
				// Only the latest pending camera is kept; an earlier one is overwritten.
				_mapCameraToApplyWhenMapWillBeReady = mapCamera;
			}
			else
				ApplyMapCamera(mapCamera);
		}

		double ConvertZoomLevel(double latitude, int zoomRadiusInMeters)
		{
			//Retrieve actual resolution.
			DisplayMetrics displayMetrics = _mapView.Context.Resources.DisplayMetrics;
			// Uses the shorter side of the view, in density-independent pixels.
			float width = Math.Min(_mapView.Width, _mapView.Height) / displayMetrics.Density;

			//CosLN(latitude)
			double fastCos = Math.Cos(Math.PI * latitude / 180);

			//WIDTH_REFERENCE * SCREEN_WIDTH * FAST_COS_LN(CENTER.LAT) / (ZOOM_RADIUS * TILE_SIZE * INDOOR_FACTOR)
			double zoom = (ZoomAdjustementWidthReference * width * fastCos) / (zoomRadiusInMeters * 256 * 2);
			// Example: a 360 dp side at latitude 0 with a 1000 m radius gives
			// 40075004*360*1/(1000*512) ≈ 28178, whose log2 is about 14.78. Smaller radii give
			// higher zoom levels.
			double zoomLevel = Math.Log(zoom, 2);

			return zoomLevel;
		}
	}

	/// <summary>
	/// Passes the GoogleMap to MapReady once and then disposes itself, setting the delegate to
	/// null.
	/// </summary>
	class OnMapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
	{
		public Action<GoogleMap> MapReady { get; set;  }

		public void OnMapReady(GoogleMap googleMap)
		{
			MapReady?.Invoke(googleMap);
			this.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MapReady = null;
			}

			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Reports a completed animation and a cancelled one through the same Finished action.
	/// </summary>
	class MapAnimationListener : Java.Lang.Object, GoogleMap.ICancelableCallback
	{
		public Action Finished { get; set; }

		public void OnCancel()
		{
			Finished?.Invoke();
		}

		public void OnFinish()
		{
			Finished?.Invoke();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Finished = null;
			}

			base.Dispose(disposing);
		}
	}
}
