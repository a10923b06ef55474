/*
 * Lists the parking camera positions None, Entrance and Exit as string constants and gathers them
 * in Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ParkingCameraPosition
    {
		public const String None = "None";
		public const String Entrance = "Entrance";
		public const String Exit = "Exit";
		public ParkingCameraPosition() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Entrance,
			Exit,
		};

	}
}
