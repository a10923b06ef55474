/*
 * Names the four corner positions and Custom as string constants for a preview's default
 * placement, and lists all five in Values. No coordinates are attached to any of them here.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PreviewDefaultPosition
    {
		public const String TopRight = "TopRight";
		public const String TopLeft = "TopLeft";
		public const String BottomRight = "BottomRight";
		public const String BottomLeft = "BottomLeft";
		public const String Custom = "Custom";
		public PreviewDefaultPosition() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			TopRight,
			TopLeft,
			BottomRight,
			BottomLeft,
			Custom,
		};

	}
}
