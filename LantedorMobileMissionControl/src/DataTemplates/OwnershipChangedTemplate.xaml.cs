/*
 * Code-behind for a XAML resource dictionary compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OwnershipChangedTemplate : ResourceDictionary
	{
		public OwnershipChangedTemplate ()
		{
			// Fills the dictionary with its XAML entries; without this call it stays empty.
			InitializeComponent ();
		}
	}
}
