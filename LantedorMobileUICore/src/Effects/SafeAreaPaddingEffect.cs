/*
 * Routed effect with two attached bool flags that say which safe-area edges to pad; top defaults
 * to true and bottom to false. No property-changed handler adds the effect, so it has to be placed
 * in a view's Effects explicitly.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public static readonly BindableProperty ApplyBottomPaddingProperty = 
            BindableProperty.CreateAttached("ApplyBottomPadding", typeof(bool), typeof(SafeAreaPaddingEffect), false);

        public static readonly BindableProperty ApplyTopPaddingProperty = 
            BindableProperty.CreateAttached("ApplyTopPadding", typeof(bool), typeof(SafeAreaPaddingEffect), true);

        public static bool GetApplyTopPadding(BindableObject view) => (bool)view.GetValue(ApplyTopPaddingProperty);

        public static void SetApplyTopPadding(BindableObject view, bool value) => view.SetValue(ApplyTopPaddingProperty, value);

        public static bool GetApplyBottomPadding(BindableObject view) => (bool)view.GetValue(ApplyBottomPaddingProperty);

        public static void SetApplyBottomPadding(BindableObject view, bool value) => view.SetValue(ApplyBottomPaddingProperty, value);

        /// <summary>
        /// The string is the group and effect name that a platform effect must be registered under
        /// to be resolved.
        /// </summary>
        public SafeAreaPaddingEffect() : base("LantedorMobileUI.SafeAreaPaddingEffect")
        {
        }
    }
}
