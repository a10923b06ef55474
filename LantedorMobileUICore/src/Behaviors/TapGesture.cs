/*
 * Attached properties that give any View a tap command. Setting Command adds a
 * TapGestureRecognizer, plus a TappedAnimationBehavior when Animated is true. Clearing Command
 * removes the first recognizer and the animation behavior, and CommandParameter is copied onto the
 * first recognizer. Animated adds or removes the animation behavior on its own. A property-changed
 * callback does not run for a default value, so the default Animated of true takes effect only
 * through the Command handler.
 */
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Behaviors
{
    public static class TapGesture
    {
        public static readonly BindableProperty AnimatedProperty =
            BindableProperty.CreateAttached("Animated",
                typeof(bool),
                typeof(TapGesture),
                true,
                BindingMode.TwoWay,
                propertyChanged: OnAnimatedPropertyChanged);

        public static bool GetAnimated(BindableObject view) { return (bool)view.GetValue(AnimatedProperty); }

        public static void SetAnimated(BindableObject view, bool value) { view.SetValue(AnimatedProperty, value); }

        /// <summary>
        /// Adds at most one TappedAnimationBehavior and removes all of them when turned off. If
        /// Animated is set to true before Command, the behavior attaches before any recognizer
        /// exists and relies on its own retry to find one.
        /// </summary>
        private static void OnAnimatedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is View view)
            {
                if ((bool) newvalue)
                {
                    if (!view.Behaviors.Any(x => x is TappedAnimationBehavior))
                        view.Behaviors.Add(new TappedAnimationBehavior());
                }
                else
                {
                    // Copied to a list first because the collection is changed inside the loop.
                    var behaviors = view.Behaviors.Where(x => x is TappedAnimationBehavior).ToList();
                    foreach (var behavior in behaviors)
                    {
                        view.Behaviors.Remove(behavior);
                    }
                }
            }
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command",
                typeof(ICommand),
                typeof(TapGesture),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnPropertyCommandChanged);

        public static ICommand GetCommand(BindableObject view) { return (ICommand)view.GetValue(CommandProperty); }

        public static void SetCommand(BindableObject view, ICommand value) { view.SetValue(CommandProperty, value); }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter",
                typeof(object),
                typeof(TapGesture),
                null,
                BindingMode.TwoWay,
                propertyChanged: OnPropertyCommandParameterChanged);

        public static object GetCommandParameter(BindableObject view) { return view.GetValue(CommandParameterProperty); }

        public static void SetCommandParameter(BindableObject view, object value)
        {
            view.SetValue(CommandParameterProperty, value);
        }

        private static void OnPropertyCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is View view))
                return;

            // Only the first tap recognizer is considered, whether or not this property added it.
            var gestureTap = view.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer);

            if (newvalue is ICommand commandValue)
            {
                // A command that replaces one (a new binding context) goes to the recognizer this
                // property added.
                if (oldvalue is ICommand && gestureTap is TapGestureRecognizer ownTap)
                {
                    ownTap.Command = commandValue;
                    return;
                }

                // A view that already has a single-tap recognizer of another would end up with
                // two, so the command is rejected rather than added.
                if (gestureTap != null && ((TapGestureRecognizer) gestureTap).NumberOfTapsRequired == 1)
                    throw new System.ArgumentException(
                        "Set TapGesture.Command attached property on view with TapGestureRecognizer already set ! DO NOT DO THAT !");

                // Reached when the view has no tap recognizer, or its recognizer needs more than
                // one tap; in that case the new recognizer is added beside it. The current
                // CommandParameter is read here, so the parameter can be set before or after the
                // command.
                view.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = commandValue,
                    CommandParameter = GetCommandParameter(bindable)
                });

                if (!view.Behaviors.Any(x => x is TappedAnimationBehavior) && GetAnimated(bindable))
                    view.Behaviors.Add(new TappedAnimationBehavior());
            }

            // Clearing Command removes the first tap recognizer and one TappedAnimationBehavior,
            // even if something else on the view added them.
            if (newvalue == null && gestureTap != null)
            {
                view.GestureRecognizers.Remove(gestureTap);

                var tappedAnimationBehavior = view.Behaviors.FirstOrDefault(behavior => behavior is TappedAnimationBehavior);
                if (tappedAnimationBehavior != null)
                {
                    view.Behaviors.Remove(tappedAnimationBehavior);
                }
            }
        }

        private static void OnPropertyCommandParameterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is View view))
                return;

            // If there is no recognizer yet, the value stays on the property and is picked up when
            // Command creates one.
            if (view.GestureRecognizers.FirstOrDefault(i => i is TapGestureRecognizer) is TapGestureRecognizer gestureTap)
            {
                gestureTap.CommandParameter = newvalue;
            }
        }
    }
}
