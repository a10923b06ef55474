/*
 * Holds the preview source video modes None, Live, Playback and StillFrames as string constants
 * and lists the four in Values in the order they are declared.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PreviewSourceVideoMode
    {
		public const String None = "None";
		public const String Live = "Live";
		public const String Playback = "Playback";
		public const String StillFrames = "StillFrames";
		public PreviewSourceVideoMode() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Live,
			Playback,
			StillFrames,
		};

	}
}
