using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Rounds the corners of a view by CornerRadius; the platform effect clips the view.
    /// </summary>
    public class RoundCornersEffect : RoutingEffect
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(RoundCornersEffect), 0, propertyChanged: OnCornerRadiusChanged);

        public RoundCornersEffect()
            : base("LantedorMobileUI.RoundCornersEffect")
        { }

        public static int GetCornerRadius(BindableObject view) => (int)view.GetValue(CornerRadiusProperty);

        public static void SetCornerRadius(BindableObject view, int value) => view.SetValue(CornerRadiusProperty, value);

        /// <summary>
        /// Keeps the effect attached exactly while the radius is above zero; non-View objects are
        /// ignored.
        /// </summary>
        private static void OnCornerRadiusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            var effect = view.Effects.OfType<RoundCornersEffect>().FirstOrDefault();

            if ((int)newValue > 0 && effect == null)
                view.Effects.Add(new RoundCornersEffect());

            if ((int)newValue <= 0 && effect != null)
                view.Effects.Remove(effect);
        }
    }
}
