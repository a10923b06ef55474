/*
 * Code-behind that only loads the control's XAML layout through InitializeComponent.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.UI.Core.Components.Views
{
    public partial class PasswordStrengthMeterControl : ExtendedContentView
    {
        public PasswordStrengthMeterControl()
        {
            InitializeComponent();
        }
    }
}
