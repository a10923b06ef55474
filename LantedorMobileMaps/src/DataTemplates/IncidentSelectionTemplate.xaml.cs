/*
 * Code-behind that builds a Xamarin.Forms resource dictionary from XAML.
 */
using Xamarin.Forms;

namespace Lantedor.Mobile.Maps.DataTemplates
{
	public partial class IncidentSelectionTemplate : ResourceDictionary
	{
		public IncidentSelectionTemplate()
		{
			// Populates this dictionary with resources declared in the paired XAML.
			InitializeComponent();
		}
	}
}
