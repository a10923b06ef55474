using System.Linq;
using Lantedor.Mobile.Core.Geolocation;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Represents a MapUserLocation effect for a Map control. This effect uses an attached GeolocationPosition property in order
    /// to display the user location on the <see cref="Xamarin.Forms.Maps.Map" />.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.RoutingEffect" />
    public class MapUserLocationEffect : RoutingEffect
    {
        #region Bindable Properties

        /// <summary>
        /// Represents the bindable property used to represent whether <see cref="MapUserLocationEffect"/> is enabled.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(MapUserLocationEffect), false,
                propertyChanged: OnIsEnabledChanged);

        /// <summary>
        /// Represents the bindable property used to represent the new <see cref="GeolocationPosition" /> used to update the Map control.
        /// </summary>
        public static readonly BindableProperty GeolocationPositionProperty =
            BindableProperty.CreateAttached("GeolocationPosition", typeof(GeolocationPosition), typeof(MapUserLocationEffect), new GeolocationPosition());

        /// <summary>
        /// Represents the moving direction (heading) of the map pin that represents the user's location.
        /// </summary>
        public static readonly BindableProperty HeadingProperty =
            BindableProperty.CreateAttached("Heading", typeof(double), typeof(MapUserLocationEffect), null);

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MapUserLocationEffect" /> class.
        /// </summary>
        public MapUserLocationEffect()
            : base("LantedorMobileUI.MapUserLocationEffect")
        { }

        /// <summary>
        /// Sets the enabled bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="IsEnabledProperty" /> is set.</param>
        /// <param name="value">New <see cref="IsEnabledProperty" /> value</param>
        public static void SetIsEnabled(BindableObject view, bool value)
        {
            // Enabling is deferred to the main thread because changing it alters the map's Effects
            // collection; a GetIsEnabled right after still sees the old value.
            Device.BeginInvokeOnMainThread(() => view.SetValue(IsEnabledProperty, value));
        }

        /// <summary>
        /// Returns the enabled bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="IsEnabledProperty" /> is set.</param>
        /// <returns><see cref="IsEnabledProperty" /> value</returns>
        public static bool GetIsEnabled(BindableObject view)
        {
            return (bool)view.GetValue(IsEnabledProperty);
        }

        /// <summary>
        /// Sets the <see cref="GeolocationPosition" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="GeolocationPositionProperty" /> is set.</param>
        /// <param name="value">New <see cref="GeolocationPositionProperty" /> value</param>
        public static void SetGeolocationPosition(BindableObject view, GeolocationPosition value)
        {
            view.SetValue(GeolocationPositionProperty, value);
        }

        /// <summary>
        /// Returns the heading bindable property of the map pin that represents the user's location.
        /// </summary>
        /// <param name="view">View on which the <see cref="HeadingProperty"/> is set.</param>
        /// <returns><see cref="HeadingProperty" /> value</returns>
        public static double GetHeading(BindableObject view)
        {
            // The default value is null for a double property; the unboxing cast here assumes a
            // heading has been set on the view.
            return (double)view.GetValue(HeadingProperty);
        }

        /// <summary>
        /// Sets the bindable heading property of the map pin that represents the user's location.
        /// </summary>
        /// <param name="view">View on which the <see cref="HeadingProperty"/> is set.</param>
        /// <param name="value">New <see cref="HeadingProperty" /> value</param>
        public static void SetHeading(BindableObject view, double value)
        {
            view.SetValue(HeadingProperty, value);
        }

        /// <summary>
        /// Returns the <see cref="GeolocationPosition" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="GeolocationPositionProperty" /> is set.</param>
        /// <returns><see cref="GeolocationPositionProperty" /> value</returns>
        public static GeolocationPosition GetGeolocationPosition(BindableObject view)
        {
            // Unset, this returns the one default GeolocationPosition instance shared by every
            // view.
            return (GeolocationPosition)view.GetValue(GeolocationPositionProperty);
        }

        /// <summary>
        /// Adds one MapUserLocationEffect when enabled and removes it when disabled, so toggling
        /// repeatedly never stacks duplicates.
        /// </summary>
        private static void OnIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Map map)
            {
                var enabled = (bool)newValue;
                var mapUserLocationEffect = map.Effects.OfType<MapUserLocationEffect>().FirstOrDefault();
                if (enabled && mapUserLocationEffect == null)
                {
                    map.Effects.Add(new MapUserLocationEffect());
                }

                if (!enabled && mapUserLocationEffect != null)
                {
                    map.Effects.Remove(mapUserLocationEffect);
                }
            }
        }
    }
}
