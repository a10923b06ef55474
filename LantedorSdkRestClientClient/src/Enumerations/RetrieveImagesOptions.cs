/*
 * Gives the image retrieval options None, Thumbnail and FullSize as string constants and lists the
 * three in Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class RetrieveImagesOptions
    {
		public const String None = "None";
		public const String Thumbnail = "Thumbnail";
		public const String FullSize = "FullSize";
		public RetrieveImagesOptions() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Thumbnail,
			FullSize,
		};

	}
}
