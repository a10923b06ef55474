/*
 * Sets a button's text colour to the Accent resource when IsPressed is true, otherwise to the
 * ForegroundColor resource.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Actions
{
    public sealed class ButtonTintColorTriggerAction : TriggerAction<Button>
    {
        public bool IsPressed { get; set; }

        protected override void Invoke(Button sender)
        {
            sender.SetDynamicResource(Button.TextColorProperty,
                IsPressed ? "Accent" : "ForegroundColor");
        }
    }
}
