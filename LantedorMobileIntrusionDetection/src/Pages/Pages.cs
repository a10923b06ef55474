using Lantedor.Mobile.Core.Navigation;
using Lantedor.Sdk.Rest.Client.Client.Model;

namespace Lantedor.Mobile.IntrusionDetection.Pages
{
	/// <summary>
	/// Each Page module defines its pages in the following interface.
	/// </summary>
	/// <remarks>All navigations between pages are going to use the pages defined here.</remarks>
	public static class Pages
	{
		public static class InputActivitiesPage
		{
			/// <summary>
			/// Fixed identifier used when navigating to this page.
			/// </summary>
			public static string Id = "{BB74B012-9545-4B13-B75E-4204375C3BA0}";

			public class Parameters : NavigationParameters
			{
				public InputDeviceEntity Input { get; set; }
			}
		}
	}
}
