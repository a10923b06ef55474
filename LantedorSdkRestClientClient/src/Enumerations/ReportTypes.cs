/*
 * Names the report types a query can request as string constants, from alarms, bookmarks and video
 * sequences to access activities, correlation, geocoding and last-access reports. All of them are
 * listed in Values in declaration order.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    public class ReportTypes
    {
		public const String Alarms = "Alarms";
		public const String Bookmarks = "Bookmarks";
		public const String VideoSequences = "VideoSequences";
		public const String CameraEvents = "CameraEvents";
		public const String HealthEvents = "HealthEvents";
		public const String AuditTrails = "AuditTrails";
		public const String DoorActivities = "DoorActivities";
		public const String CardholderActivities = "CardholderActivities";
		public const String AreaActivities = "AreaActivities";
		public const String CredentialActivities = "CredentialActivities";
		/// <summary>
		/// Reads and ReadById, and further down Hits and HitById, come as list and by-id pairs of
		/// distinct names, so choosing one does not imply the other.
		/// </summary>
		public const String Reads = "Reads";
		public const String ReadById = "ReadById";
		public const String VisitorActivities = "VisitorActivities";
		public const String Motions = "Motions";
		public const String CustomReport = "CustomReport";
		public const String Macros = "Macros";
		public const String Hits = "Hits";
		public const String HitById = "HitById";
		public const String ActivityTrails = "ActivityTrails";
		public const String Incidents = "Incidents";
		/// <summary>
		/// The six names that begin with Correlation, Correlation itself included, are separate
		/// entries. A prefix test on that word would match all six, so exact comparison is needed
		/// to select one.
		/// </summary>
		public const String Correlation = "Correlation";
		public const String CorrelationListDataSources = "CorrelationListDataSources";
		public const String CorrelationExtendedField = "CorrelationExtendedField";
		public const String CorrelationDefaultText = "CorrelationDefaultText";
		public const String CorrelationDatumsById = "CorrelationDatumsById";
		public const String Geocode = "Geocode";
		public const String SoftwareZoneActivities = "SoftwareZoneActivities";
		public const String HardwareZoneActivities = "HardwareZoneActivities";
		public const String CorrelationAggregate = "CorrelationAggregate";
		public const String CardholderLastAccess = "CardholderLastAccess";
		public const String CredentialLastAccess = "CredentialLastAccess";
		public ReportTypes() {}

		/// <summary>
		/// Filled once at type initialization with every name above, in declaration order. A new
		/// report type needs both a constant and an entry here, or enumerations over Values will
		/// miss it.
		/// </summary>
		public static List<String> Values { get; private set; } = new List<String>
		{
			Alarms,
			Bookmarks,
			VideoSequences,
			CameraEvents,
			HealthEvents,
			AuditTrails,
			DoorActivities,
			CardholderActivities,
			AreaActivities,
			CredentialActivities,
			Reads,
			ReadById,
			VisitorActivities,
			Motions,
			CustomReport,
			Macros,
			Hits,
			HitById,
			ActivityTrails,
			Incidents,
			Correlation,
			CorrelationListDataSources,
			CorrelationExtendedField,
			CorrelationDefaultText,
			CorrelationDatumsById,
			Geocode,
			SoftwareZoneActivities,
			HardwareZoneActivities,
			CorrelationAggregate,
			CardholderLastAccess,
			CredentialLastAccess,
		};

	}
}
