using System;

namespace Lantedor.Mobile.Interfaces
{
	/// <summary>
	/// Fixed ids for grouping pages; changing a value breaks any page registered under the old one.
	/// </summary>
	public static class PageGroups
	{
		/// <summary>
		/// The configuration group.
		/// </summary>
		public static readonly Guid Configuration = new Guid("{C2AD3DA0-911E-49D0-B92B-F6A50F7F3DD3}");

		/// <summary>
		/// The reports group.
		/// </summary>
		public static readonly Guid Reports = new Guid("{E86C067D-6395-4D4F-AFC0-75688982ECF9}");

		/// <summary>
		/// The alert group.
		/// </summary>
		public static readonly Guid Alerts = new Guid("{63EA6CE0-0B9C-473B-8124-C06801079E3A}");
	}
}
