using System;

namespace Lantedor.Mobile.Interfaces
{
	/// <summary>
	/// The field is static but not readonly, so it can be reassigned.
	/// </summary>
	public static class PageContexts
	{
		/// <summary>
		/// The context of the main menu page.
		/// </summary>
		public static Guid MainMenu = new Guid("{330D82C3-DEA2-4B99-BA6D-5840E22AAF5B}");
	}
}
