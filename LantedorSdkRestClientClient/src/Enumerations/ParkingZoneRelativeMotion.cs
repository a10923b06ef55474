/*
 * Names the relative motions Ignored, Approaching and MovingAway as string constants and collects
 * the three in Values, keeping declaration order for enumeration.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ParkingZoneRelativeMotion
    {
		public const String Ignored = "Ignored";
		public const String Approaching = "Approaching";
		public const String MovingAway = "MovingAway";
		public ParkingZoneRelativeMotion() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			Ignored,
			Approaching,
			MovingAway,
		};

	}
}
