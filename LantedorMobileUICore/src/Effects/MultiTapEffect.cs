/*
 * Lets a view receive single-tap, double-tap and long-press commands through attached properties,
 * each holding an ActionCommand of TouchArgs. Setting any of the three commands runs a shared
 * handler that adds a MultiTapEffect to the view's Effects when none is present, or removes it
 * once the last command is cleared, so the three properties share one effect. Setting the
 * double-tap command also forces ConfirmSingleTap to true before that handler runs.
 */
using Lantedor.Mobile.Core.Commands;
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    public class MultiTapEffect : RoutingEffect
    {
        #region Attached commands

        public static readonly BindableProperty SingleTapCommandProperty =
            BindableProperty.CreateAttached("SingleTapCommand", typeof(ActionCommand<TouchArgs>), typeof(MultiTapEffect), null, propertyChanged: OnCommandChanged);

        /// <summary>
        /// Has no change handler, so setting it alone never attaches the effect; it stays false
        /// unless set directly or a double-tap command is set.
        /// </summary>
        public static readonly BindableProperty ConfirmSingleTapProperty =
            BindableProperty.CreateAttached("ConfirmSingleTap", typeof(bool), typeof(MultiTapEffect), false);

        public static readonly BindableProperty DoubleTapCommandProperty =
            BindableProperty.CreateAttached("DoubleTapCommand", typeof(ActionCommand<TouchArgs>), typeof(MultiTapEffect), null, propertyChanged: OnDoubleTapCommandChanged);

        public static readonly BindableProperty LongPressCommandProperty =
            BindableProperty.CreateAttached("LongPressCommand", typeof(ActionCommand<TouchArgs>), typeof(MultiTapEffect), null, propertyChanged: OnCommandChanged);

        #endregion

        /// <summary>
        /// The routing effect uses this id string to find its platform implementation, so it must
        /// match the name the platform effect is registered under.
        /// </summary>
        public MultiTapEffect() : base("LantedorMobileUI.MultiTapEffect")
        {
        }

        public static ActionCommand<TouchArgs> GetSingleTapCommand(BindableObject view)
        {
            return (ActionCommand<TouchArgs>)view.GetValue(SingleTapCommandProperty);
        }

        public static void SetSingleTapCommand(BindableObject view, ActionCommand<TouchArgs> value)
        {
            view.SetValue(SingleTapCommandProperty, value);
        }

        public static bool GetConfirmSingleTap(BindableObject view)
        {
            return (bool)view.GetValue(ConfirmSingleTapProperty);
        }

        public static void SetConfirmSingleTap(BindableObject view, bool value)
        {
            view.SetValue(ConfirmSingleTapProperty, value);
        }

        public static ActionCommand<TouchArgs> GetDoubleTapCommand(BindableObject view)
        {
            return (ActionCommand<TouchArgs>)view.GetValue(DoubleTapCommandProperty);
        }

        public static void SetDoubleTapCommand(BindableObject view, ActionCommand<TouchArgs> value)
        {
            view.SetValue(DoubleTapCommandProperty, value);
        }

        public static ActionCommand<TouchArgs> GetLongPressCommand(BindableObject view)
        {
            return (ActionCommand<TouchArgs>)view.GetValue(LongPressCommandProperty);
        }

        public static void SetLongPressCommand(BindableObject view, ActionCommand<TouchArgs> value)
        {
            view.SetValue(LongPressCommandProperty, value);
        }

        /// <summary>
        /// Shared by all three commands: a non-null command ensures one effect is attached; a null
        /// command removes it once no command remains.
        /// </summary>
        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not Views are ignored, so the attached commands do nothing on
            // them.
            var view = bindable as View;

            if (view == null)
                return;

            var command = newValue as ActionCommand<TouchArgs>;

            var doubleTouchEffect = view.Effects.OfType<MultiTapEffect>().FirstOrDefault();

            // When an effect is already present, replacing one command with another adds nothing,
            // so this path never adds a second effect.
            if (command != null && doubleTouchEffect == null)
                view.Effects.Add(new MultiTapEffect());

            // The effect is removed only when no tap command is still set.
            if (command == null && doubleTouchEffect != null && GetSingleTapCommand(view) == null
                && GetDoubleTapCommand(view) == null && GetLongPressCommand(view) == null)
                view.Effects.Remove(doubleTouchEffect);
        }

        static void OnDoubleTapCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View))
                return;

            // Runs before the shared handler and on every change, including a change to null, so
            // the flag stays true after the double-tap command is cleared.
            SetConfirmSingleTap(bindable, true);

            OnCommandChanged(bindable, oldValue, newValue);
        }
    }

    /// <summary>
    /// Carries the touch position handed to each tap command; Position is fixed at construction.
    /// </summary>
    public class TouchArgs : System.EventArgs
    {
        public Point Position { get;}

        public TouchArgs(Point position)
        {
            Position = position;
        }
    }
}
