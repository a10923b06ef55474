/*
 * Backs a XAML-defined Xamarin.Forms page whose constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.General.Pages.Views
{
	public sealed partial class AlarmReportFilterPage
	{
		public AlarmReportFilterPage()
		{
			// Builds the controls declared in the page's XAML.
			InitializeComponent();
		}
	}
}
