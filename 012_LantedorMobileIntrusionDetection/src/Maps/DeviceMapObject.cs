using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using System.Collections.Generic;

namespace Lantedor.Mobile.IntrusionDetection.Maps
{
	/// <summary>
	/// Map object implementation for Device entities.
	/// </summary>
	/// <seealso cref="EntityMapObject" />
	/// <seealso cref="IDeviceMapObject" />
	internal class DeviceMapObject : EntityMapObject, IDeviceMapObject
	{
		/// <summary>
		/// The all available behaviors for an output device entity
		/// </summary>
		public IEnumerable<OutputBehavior> Behaviors { get; }
	}
}
