/*
 * Names the recording frame intervals as string constants and lists them in Values in declaration
 * order. They run from RecordAllFrames and RecordAllKeyFrames through frames-per-second rates,
 * then one frame per several seconds or minutes.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class RecordingFrameInterval
    {
		public const String RecordAllFrames = "RecordAllFrames";
		public const String RecordAllKeyFrames = "RecordAllKeyFrames";
		/// <summary>
		/// The rate exists only in each name's spelling, as in Record15FramePer1Second or
		/// Record1FramePer5Minutes. No number is stored or parsed, so code that needs the interval
		/// as a value must map each name itself.
		/// </summary>
		public const String Record15FramePer1Second = "Record15FramePer1Second";
		public const String Record10FramePer1Second = "Record10FramePer1Second";
		public const String Record6FramePer1Second = "Record6FramePer1Second";
		public const String Record5FramePer1Second = "Record5FramePer1Second";
		public const String Record2FramePer1Second = "Record2FramePer1Second";
		public const String Record1FramePer1Second = "Record1FramePer1Second";
		public const String Record1FramePer2Seconds = "Record1FramePer2Seconds";
		public const String Record1FramePer5Seconds = "Record1FramePer5Seconds";
		public const String Record1FramePer10Seconds = "Record1FramePer10Seconds";
		public const String Record1FramePer15Seconds = "Record1FramePer15Seconds";
		public const String Record1FramePer20Seconds = "Record1FramePer20Seconds";
		public const String Record1FramePer30Seconds = "Record1FramePer30Seconds";
		public const String Record1FramePer1Minute = "Record1FramePer1Minute";
		public const String Record1FramePer2Minutes = "Record1FramePer2Minutes";
		public const String Record1FramePer5Minutes = "Record1FramePer5Minutes";
		public RecordingFrameInterval() {}

		/// <summary>
		/// After the two RecordAll names, the rate names go from densest to sparsest, so a new rate
		/// belongs at its matching spot in both the constants and this list.
		/// </summary>
		public static List<String> Values { get; private set; } = new List<String>
		{
			RecordAllFrames,
			RecordAllKeyFrames,
			Record15FramePer1Second,
			Record10FramePer1Second,
			Record6FramePer1Second,
			Record5FramePer1Second,
			Record2FramePer1Second,
			Record1FramePer1Second,
			Record1FramePer2Seconds,
			Record1FramePer5Seconds,
			Record1FramePer10Seconds,
			Record1FramePer15Seconds,
			Record1FramePer20Seconds,
			Record1FramePer30Seconds,
			Record1FramePer1Minute,
			Record1FramePer2Minutes,
			Record1FramePer5Minutes,
		};

	}
}
