/*
 * Overlay popup page whose content is built from its paired XAML markup at construction.
 */
namespace Lantedor.Mobile.Application.Pages.Login.Views
{
	public partial class ChangePasswordPage : global::Lantedor.Mobile.Windows.Controls.Pages.OverlayPopupPage
    {
        public ChangePasswordPage ()
		{
			InitializeComponent ();
		}
	}
}
