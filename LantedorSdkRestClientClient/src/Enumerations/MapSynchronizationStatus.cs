/*
 * Names the map synchronization statuses as string constants and lists them in Values in
 * declaration order. The class only stores the names and does nothing to order or check
 * transitions between them.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class MapSynchronizationStatus
    {
		public const String None = "None";
		public const String Pending = "Pending";
		public const String GeneratingThumbnail = "GeneratingThumbnail";
		public const String GeneratingTiles = "GeneratingTiles";
		public const String Completed = "Completed";
		public const String Error = "Error";
		public MapSynchronizationStatus() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Pending,
			GeneratingThumbnail,
			GeneratingTiles,
			Completed,
			Error,
		};

	}
}
