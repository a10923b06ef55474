/*
 * Adds or removes a routed pinch effect on a view according to an attached command. Setting
 * PinchUpdatedCommand to a non-null ActionCommand adds a PinchEffect to the view's Effects, and
 * clearing it removes that effect. The platform effect is resolved through the name passed to the
 * base constructor.
 */
using System.Linq;
using Lantedor.Mobile.Core.Commands;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    public class PinchEffect : RoutingEffect
    {
        public static readonly BindableProperty PinchUpdatedCommandProperty =
            BindableProperty.CreateAttached("PinchUpdatedCommand", typeof(ActionCommand<PinchGestureUpdatedEventArgs>), typeof(PinchEffect), null, BindingMode.OneWay, propertyChanged: OnCommandChanged);


        public static ActionCommand<PinchGestureUpdatedEventArgs> GetPinchUpdatedCommand(BindableObject view)
        {
            return (ActionCommand<PinchGestureUpdatedEventArgs>)view.GetValue(PinchUpdatedCommandProperty);
        }

        public static void SetPinchUpdatedCommand(BindableObject view, ActionCommand<PinchGestureUpdatedEventArgs> value)
        {
            view.SetValue(PinchUpdatedCommandProperty, value);
        }
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            // Bindables that are not a View are ignored.
            if (view == null) return;

            var command = (ActionCommand<PinchGestureUpdatedEventArgs>)newValue;
            // Only the first existing PinchEffect is checked, so a second non-null command does
            // not stack another effect.
            var effect = view.Effects.OfType<PinchEffect>().FirstOrDefault();

            if (command != null && effect == null)
                view.Effects.Add(new PinchEffect());

            if (command == null && effect != null)
                view.Effects.Remove(effect);

        }
        public PinchEffect() : base("LantedorMobileUI.PinchEffect")
        {
        }
    }
}
