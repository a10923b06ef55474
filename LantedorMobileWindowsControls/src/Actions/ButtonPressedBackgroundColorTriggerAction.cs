/*
 * Sets a button's background to the Accent resource when IsPressed is true, otherwise to the
 * resource named by OriginalColor.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Windows.Controls.Actions
{
    public class ButtonPressedBackgroundColorTriggerAction : TriggerAction<Button>
    {
        public bool IsPressed { get; set; }
        public string OriginalColor { get; set; }

        protected override void Invoke(Button sender)
        {
            sender.SetDynamicResource(VisualElement.BackgroundColorProperty, IsPressed ? "Accent" : OriginalColor);
        }
    }
}
