/*
 * Names the errors a report query can return as string constants, from None and Unknown to limits
 * on result size, query complexity and queued queries, and lists all of them in Values in
 * declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ReportError
    {
		/// <summary>
		/// None comes first in Values and passes a membership test like any error name, so telling
		/// it apart takes a direct comparison with this constant.
		/// </summary>
		public const String None = "None";
		public const String Unknown = "Unknown";
		public const String TimeoutExpired = "TimeoutExpired";
		public const String PartialResult = "PartialResult";
		public const String DispatchFailed = "DispatchFailed";
		public const String SystemNotRunning = "SystemNotRunning";
		public const String EmptyQuery = "EmptyQuery";
		public const String TooManyResults = "TooManyResults";
		/// <summary>
		/// This has the same text as LogonResult.InsufficientPrivileges, so the string alone does
		/// not show which of the two sets a value came from.
		/// </summary>
		public const String InsufficientPrivileges = "InsufficientPrivileges";
		public const String NotSupportedOnTargetVersion = "NotSupportedOnTargetVersion";
		public const String ImagesRemovedFromTooManyResults = "ImagesRemovedFromTooManyResults";
		public const String MaxQueuedQueriesReached = "MaxQueuedQueriesReached";
		public const String QueryTooComplex = "QueryTooComplex";
		public const String InvalidExportPath = "InvalidExportPath";
		public const String IncompleteResults = "IncompleteResults";
		public ReportError() {}

		public static List<String> Values { get; private set; } = new List<String>
		{
			None,
			Unknown,
			TimeoutExpired,
			PartialResult,
			DispatchFailed,
			SystemNotRunning,
			EmptyQuery,
			TooManyResults,
			InsufficientPrivileges,
			NotSupportedOnTargetVersion,
			ImagesRemovedFromTooManyResults,
			MaxQueuedQueriesReached,
			QueryTooComplex,
			InvalidExportPath,
			IncompleteResults,
		};

	}
}
