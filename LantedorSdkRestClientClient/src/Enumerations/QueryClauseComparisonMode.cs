/*
 * Gives the two clause combination modes, And and Or, as string constants, listed in Values in
 * that order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class QueryClauseComparisonMode
    {
		public const String And = "And";
		public const String Or = "Or";
		public QueryClauseComparisonMode() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			And,
			Or,
		};

	}
}
