/*
 * Defines the three LPR unit type names as string constants, with Values listing them in
 * declaration order for enumeration or validation.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class LprUnitType
    {
		public const String None = "None";
		public const String Mobile = "Mobile";
		public const String Fixed = "Fixed";
		public LprUnitType() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Mobile,
			Fixed,
		};

	}
}
