/*
 * Gives the overtime kinds None, ShortTerm and LongTerm as string constants and lists the three in
 * Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class OvertimeType
    {
		public const String None = "None";
		public const String ShortTerm = "ShortTerm";
		public const String LongTerm = "LongTerm";
		public OvertimeType() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			ShortTerm,
			LongTerm,
		};

	}
}
