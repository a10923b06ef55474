/*
 * Xamarin.Forms page built entirely from its XAML markup.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Application.Pages.Settings.Views
{
	public partial class SecuritySettingsPage : ContentPage
	{
		public SecuritySettingsPage ()
		{
			// Loads the controls defined in XAML.
			InitializeComponent ();
		}
	}
}
