/*
 * Names the comparison operators a query parameter can use as string constants, from the ordering
 * and equality tests to Like, In, NotIn and Regex, and lists all ten in Values in declaration
 * order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ParameterComparison
    {
		public const String GreaterThan = "GreaterThan";
		public const String GreaterThanOrEqualTo = "GreaterThanOrEqualTo";
		public const String LessThan = "LessThan";
		public const String LessThanOrEqualTo = "LessThanOrEqualTo";
		public const String Equal = "Equal";
		public const String NotEqual = "NotEqual";
		public const String Like = "Like";
		public const String In = "In";
		public const String NotIn = "NotIn";
		/// <summary>
		/// Only the operator name is kept here, and this class neither compiles nor checks any
		/// pattern.
		/// </summary>
		public const String Regex = "Regex";
		public ParameterComparison() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			GreaterThan,
			GreaterThanOrEqualTo,
			LessThan,
			LessThanOrEqualTo,
			Equal,
			NotEqual,
			Like,
			In,
			NotIn,
			Regex,
		};

	}
}
