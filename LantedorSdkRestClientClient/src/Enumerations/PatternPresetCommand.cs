/*
 * Gives the pattern or preset command kinds None, Pattern and Preset as string constants, with
 * Values holding them in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PatternPresetCommand
    {
		public const String None = "None";
		public const String Pattern = "Pattern";
		public const String Preset = "Preset";
		public PatternPresetCommand() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Pattern,
			Preset,
		};

	}
}
