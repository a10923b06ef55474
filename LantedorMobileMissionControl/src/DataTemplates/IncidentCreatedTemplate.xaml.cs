/*
 * Code-behind for a resource dictionary whose entries are declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lantedor.Mobile.MissionControl.DataTemplates
{
	public partial class IncidentCreatedTemplate : global::Xamarin.Forms.ResourceDictionary
	{
		public IncidentCreatedTemplate ()
		{
			// Loads the XAML-declared entries; without this call the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
