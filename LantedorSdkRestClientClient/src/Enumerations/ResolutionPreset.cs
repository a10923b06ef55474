/*
 * Names the resolution presets Default, Low, SD and HD as string constants, with Values listing
 * the four in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ResolutionPreset
    {
		public const String Default = "Default";
		public const String Low = "Low";
		public const String SD = "SD";
		public const String HD = "HD";
		public ResolutionPreset() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			Default,
			Low,
			SD,
			HD,
		};

	}
}
