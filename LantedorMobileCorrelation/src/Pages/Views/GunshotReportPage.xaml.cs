namespace Lantedor.Mobile.Correlation.Pages.Views {
	
	public partial class GunshotReportPage : global::Xamarin.Forms.ContentPage {
		
		public GunshotReportPage() {
			InitializeComponent();
		}
	}
}
