/*
 * Holds the PTZ lock states None, Implicit, ImplicitIdle and Explicit as string constants, and
 * Values lists all four in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PtzLockState
    {
		public const String None = "None";
		public const String Implicit = "Implicit";
		public const String ImplicitIdle = "ImplicitIdle";
		public const String Explicit = "Explicit";
		public PtzLockState() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Implicit,
			ImplicitIdle,
			Explicit,
		};

	}
}
