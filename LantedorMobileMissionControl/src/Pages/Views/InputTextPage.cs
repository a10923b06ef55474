/*
 * Page class whose constructor only calls InitializeComponent to build its components.
 */
namespace Lantedor.Mobile.MissionControl.Pages.Views {
    public partial class InputTextPage : global::Lantedor.Mobile.Windows.Controls.Pages.OverlayPopupPage {
        public InputTextPage() {
            this.InitializeComponent();
        }
    }
}
