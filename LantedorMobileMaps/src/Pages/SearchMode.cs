/*
 * Search modes, each carrying a Description label; Name is labelled "Entities".
 */
using System.ComponentModel;

namespace Lantedor.Mobile.Maps.Pages
{
	public enum SearchMode
	{
		[Description("Entities")]
		Name = 0,

		[Description("Location")]
		Location,

		[Description("Cameras")]
		Cameras
	}
}
