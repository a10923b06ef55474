/*
 * Names four privilege states, None, Denied, Granted and Undefined, as string constants, and
 * Values lists them in declaration order so callers can enumerate or validate a state.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class PrivilegeStates
    {
		public const String None = "None";
		public const String Denied = "Denied";
		public const String Granted = "Granted";
		public const String Undefined = "Undefined";
		public PrivilegeStates() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Denied,
			Granted,
			Undefined,
		};

	}
}
