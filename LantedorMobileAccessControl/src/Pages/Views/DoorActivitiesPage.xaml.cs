/*
 * Code-behind for a compiled XAML page; construction only builds its markup.
 */
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.AccessControl.Pages.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoorActivitiesPage
    {
        public DoorActivitiesPage ()
		{
            // Creates the XAML-defined controls; without this call the page stays empty.
            InitializeComponent ();            
		}
	}
}
