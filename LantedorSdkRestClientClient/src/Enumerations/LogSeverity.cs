/*
 * Holds the log severity names as string constants and gathers them into Values, a list in
 * declaration order that callers can scan to enumerate or validate a severity name.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class LogSeverity
    {
		public const String All = "All";
		public const String Debug = "Debug";
		public const String Error = "Error";
		public const String Fatal = "Fatal";
		public const String Full = "Full";
		public const String Information = "Information";
		public const String None = "None";
		public const String Performance = "Performance";
		public const String Warning = "Warning";
		/// <summary>
		/// Instances carry no state, because every member here is static or const.
		/// </summary>
		public LogSeverity() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			All,
			Debug,
			Error,
			Fatal,
			Full,
			Information,
			None,
			Performance,
			Warning,
		};

	}
}
