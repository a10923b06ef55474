using Lantedor.Mobile.Video.Interfaces;
using Lantedor.Workspace.Components.Tiles;

namespace Lantedor.Mobile.Video.Components
{
	/// <summary>
	/// Options to be used by camera tile
	/// </summary>
	public class CameraTileBuildOptions : ITileBuildOptions
	{ 
		/// <summary>
		/// true if camera name should be shown on the button
		/// </summary>
		public bool ShowCameraName { get; set; }

		/// <summary>
		/// Gets or sets VideoMonitoringContext
		/// </summary>
		public VideoMonitoringContext VideoMonitoringContext { get; set; }
	}
}
