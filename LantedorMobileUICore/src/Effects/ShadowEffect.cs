/*
 * Adds a drop shadow to a view through attached properties set in XAML or code. Only HasShadow
 * attaches or detaches the routed effect. Color, DistanceX, DistanceY and Radius are plain values
 * stored on the view for the platform effect to read, so changing them never adds the effect by
 * itself.
 */
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// A drop shadow under a view: set HasShadow and the shadow's colour, offset and blur radius.
    /// The platform shadow effect draws it.
    /// </summary>
    public class ShadowEffect : RoutingEffect
    {
        /// <summary>
        /// Defaults to false, so a view has no shadow until this is set to true; the change handler
        /// does the attaching.
        /// </summary>
        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.CreateAttached("HasShadow", typeof(bool), typeof(ShadowEffect), false, propertyChanged: OnHasShadowChanged);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);

        public static readonly BindableProperty DistanceXProperty =
            BindableProperty.CreateAttached("DistanceX", typeof(double), typeof(ShadowEffect), 0d);

        public static readonly BindableProperty DistanceYProperty =
            BindableProperty.CreateAttached("DistanceY", typeof(double), typeof(ShadowEffect), 0d);

        /// <summary>
        /// Blur radius of the shadow; like the two distances, it defaults to zero.
        /// </summary>
        public static readonly BindableProperty RadiusProperty =
            BindableProperty.CreateAttached("Radius", typeof(double), typeof(ShadowEffect), 0d);

        /// <summary>
        /// The resolution name must match the name the platform effect is exported under, or the
        /// routed effect draws nothing.
        /// </summary>
        public ShadowEffect()
            : base("LantedorMobileUI.ShadowEffect")
        { }

        public static bool GetHasShadow(BindableObject view) => (bool)view.GetValue(HasShadowProperty);

        public static void SetHasShadow(BindableObject view, bool value) => view.SetValue(HasShadowProperty, value);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);

        public static void SetColor(BindableObject view, Color value) => view.SetValue(ColorProperty, value);

        public static double GetDistanceX(BindableObject view) => (double)view.GetValue(DistanceXProperty);

        public static void SetDistanceX(BindableObject view, double value) => view.SetValue(DistanceXProperty, value);

        public static double GetDistanceY(BindableObject view) => (double)view.GetValue(DistanceYProperty);

        public static void SetDistanceY(BindableObject view, double value) => view.SetValue(DistanceYProperty, value);

        public static double GetRadius(BindableObject view) => (double)view.GetValue(RadiusProperty);

        public static void SetRadius(BindableObject view, double value) => view.SetValue(RadiusProperty, value);

        /// <summary>
        /// Keeps the effect attached exactly while HasShadow is set; non-View objects are ignored.
        /// </summary>
        private static void OnHasShadowChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            // Looks for an existing instance first, so setting HasShadow to true does not add a
            // second effect when the view already has one.
            var effect = view.Effects.OfType<ShadowEffect>().FirstOrDefault();

            if ((bool)newValue && effect == null)
                view.Effects.Add(new ShadowEffect());

            // On false, only the first instance found is removed; any further ShadowEffect added
            // to the view by other means stays.
            if (!(bool)newValue && effect != null)
                view.Effects.Remove(effect);
        }
    }
}
