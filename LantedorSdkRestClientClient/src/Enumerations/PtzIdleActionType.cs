/*
 * Names the PTZ idle action types None, Preset and Pattern as string constants and lists the three
 * in Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PtzIdleActionType
    {
		public const String None = "None";
		public const String Preset = "Preset";
		public const String Pattern = "Pattern";
		public PtzIdleActionType() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Preset,
			Pattern,
		};

	}
}
