/*
 * Names the recording states as string constants, including locked variants of Off and On,
 * OnAboutToStop and Problem, and lists all six in Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class RecordingState
    {
		public const String OffLocked = "OffLocked";
		public const String Off = "Off";
		public const String OnLocked = "OnLocked";
		public const String On = "On";
		public const String OnAboutToStop = "OnAboutToStop";
		public const String Problem = "Problem";
		public RecordingState() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			OffLocked,
			Off,
			OnLocked,
			On,
			OnAboutToStop,
			Problem,
		};

	}
}
