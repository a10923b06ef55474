/*
 * Code-behind for a XAML-defined view that extends ExtendedContentView and only loads its markup.
 */
using Lantedor.Mobile.UI.Core.Components;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.Windows.Controls.Controls.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Breadcrumb : ExtendedContentView
    {
		public Breadcrumb()
        {
			// Builds the child elements declared in the XAML; without this call the view stays
			// empty.
			InitializeComponent();
        }
	}
}
