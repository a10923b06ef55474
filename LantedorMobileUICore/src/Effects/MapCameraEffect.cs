using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Represents a MapCamera effect for a Map control. This effect uses an attached MapCamera property in order
    /// to change the current camera of the <see cref="Xamarin.Forms.Maps.Map" />.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.RoutingEffect" />
    public class MapCameraEffect : RoutingEffect
    {
        /// <summary>
        /// Represents the bindable property used to represent whether <see cref="MapCameraEffect"/> is enabled.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(MapCameraEffect), false,
                propertyChanged: OnIsEnabledChanged);

        /// <summary>
        /// Represents the bindable property used to represent the new <see cref="MapCamera" /> used to update the Map control.
        /// </summary>
        public static readonly BindableProperty MapCameraProperty =
            BindableProperty.CreateAttached("MapCamera", typeof(MapCamera), typeof(MapCameraEffect), new MapCamera());

        /// <summary>
        /// Represents the bindable property used to represent the new <see cref="MapSpan" /> used to update the Map control.
        /// </summary>
        public static readonly BindableProperty MapSpanProperty =
            BindableProperty.CreateAttached("MapSpan", typeof(MapSpan), typeof(MapCameraEffect), default(MapSpan));

        /// <summary>
        /// Initializes a new instance of the <see cref="MapCameraEffect" /> class.
        /// </summary>
        public MapCameraEffect()
            : base("LantedorMobileUI.MapCameraEffect")
        { }

        /// <summary>
        /// Sets the enabled bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="IsEnabledProperty" /> is set.</param>
        /// <param name="value">New <see cref="IsEnabledProperty" /> value</param>
        public static void SetIsEnabled(BindableObject view, bool value)
        {
            // Setting this adds or removes the effect on a Map through OnIsEnabledChanged; on
            // other objects the value is only stored.
            view.SetValue(IsEnabledProperty, value);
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
        /// Sets the <see cref="MapCamera" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="MapCameraProperty" /> is set.</param>
        /// <param name="value">New <see cref="MapCameraProperty" /> value</param>
        public static void SetMapCamera(BindableObject view, MapCamera value)
        {
            // The value is set through the main-thread dispatcher, so GetMapCamera right after
            // this call may still return the previous camera.
            Device.BeginInvokeOnMainThread(() => view.SetValue(MapCameraProperty, value));
        }

        /// <summary>
        /// Returns the <see cref="MapCamera" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="MapCameraProperty" /> is set.</param>
        /// <returns><see cref="MapCameraProperty" /> value</returns>
        public static MapCamera GetMapCamera(BindableObject view)
        {
            // Unset, this returns the shared default MapCamera instance with all fields zero.
            return (MapCamera)view.GetValue(MapCameraProperty);
        }

        /// <summary>
        /// Sets the <see cref="MapSpan" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="MapSpanProperty" /> is set.</param>
        /// <param name="value">New <see cref="MapSpanProperty" /> value</param>
        public static void SetMapSpan(BindableObject view, MapSpan value)
        {
            view.SetValue(MapSpanProperty, value);
        }

        /// <summary>
        /// Returns the <see cref="MapSpan" /> bindable property on a specified view.
        /// </summary>
        /// <param name="view">View on which the <see cref="MapSpanProperty" /> is set.</param>
        /// <returns><see cref="MapSpanProperty" /> value</returns>
        public static MapSpan GetMapSpan(BindableObject view)
        {
            return (MapSpan)view.GetValue(MapSpanProperty);
        }

        /// <summary>
        /// Keeps at most one MapCameraEffect on the map: it is added only when enabling with none
        /// present and removed only when disabling with one present.
        /// </summary>
        private static void OnIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Anything other than a Map is ignored, so the flag has no effect on other views.
            if (bindable is Map map)
            {
                var enabled = (bool)newValue;
                var mapCameraEffect = map.Effects.OfType<MapCameraEffect>().FirstOrDefault();
                if (enabled && mapCameraEffect == null)
                {
                    map.Effects.Add(new MapCameraEffect());
                }

                if (!enabled && mapCameraEffect != null)
                {
                    map.Effects.Remove(mapCameraEffect);
                }
            }
        }
    }
}
