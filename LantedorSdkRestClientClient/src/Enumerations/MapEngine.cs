/*
 * Provides the map engine names as string constants, including None, and collects all three in
 * Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class MapEngine
    {
		public const String None = "None";
		public const String Bing = "Bing";
		public const String BeNomad = "BeNomad";
		public MapEngine() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Bing,
			BeNomad,
		};

	}
}
