using Lantedor.Mobile.Core.Commands;
using System.Linq;
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Effects
{
    /// <summary>
    /// Represents a pan effect that is dispatched in pan gestures events. This effect uses an attached pan updated command in order 
    /// to retrieve the <see cref="Xamarin.Forms.PanUpdatedEventArgs"/>.
    /// </summary>
    public class PanEffect : RoutingEffect
    {
        #region Bindable Properties

        /// <summary>
        /// Represents the bindable property used to represent the new <see cref="ActionCommand{T}" /> used to retrieve 
        /// <see cref="PanUpdatedEventArgs"/> instances.
        /// </summary>
        public static readonly BindableProperty PanUpdatedCommandProperty =
            BindableProperty.CreateAttached("PanUpdatedCommand", typeof(ActionCommand<PanUpdatedEventArgs>), typeof(PanEffect), null, propertyChanged: OnCommandChanged);

        #endregion

        /// <summary>
        /// The name resolves to the platform pan effect registered under this identifier.
        /// </summary>
        public PanEffect()
            : base("LantedorMobileUI.PanEffect")
        { }

        /// <summary>
        /// Gets the pan updated command.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>The pan updated command.</returns>
        public static ActionCommand<PanUpdatedEventArgs> GetPanUpdatedCommand(BindableObject view)
        {
            return (ActionCommand<PanUpdatedEventArgs>)view.GetValue(PanUpdatedCommandProperty);
        }

        /// <summary>
        /// Sets the pan updated command.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="value">The value.</param>
        public static void SetPanUpdatedCommand(BindableObject view, ActionCommand<PanUpdatedEventArgs> value)
        {
            view.SetValue(PanUpdatedCommandProperty, value);
        }

        /// <summary>
        /// Keeps the effect attached exactly while a pan command is set; non-View objects are
        /// ignored.
        /// </summary>
        private static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null)
                return;

            var command = newValue as ActionCommand<PanUpdatedEventArgs>;

            var effect = view.Effects.OfType<PanEffect>().FirstOrDefault();

            if (command != null && effect == null)
                view.Effects.Add(new PanEffect());

            if (command == null && effect != null)
                view.Effects.Remove(effect);
        }
    }
}
