using Lantedor.Mobile.Interfaces.Maps;
using Lantedor.Mobile.IntrusionDetection.Maps.Xml;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using Lantedor.Workspace.Components.Maps;
using System;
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
		public DeviceMapObject(Guid providerId, IMapObject mapObject, Guid entityId)
			: base(providerId, mapObject, entityId)
		{
			// The behaviours come with the device's map data.
			Behaviors = string.IsNullOrEmpty(mapObject.Data) ? null : mapObject.Data.XmlDeserializeFromString<XmlDeviceMapObject>().OutputBehaviors;
		}

		/// <summary>
		/// The all available behaviors for an output device entity
		/// </summary>
		public IEnumerable<OutputBehavior> Behaviors { get; }
	}
}
