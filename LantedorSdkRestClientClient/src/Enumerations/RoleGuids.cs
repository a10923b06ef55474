/*
 * Identifies each server role type by a fixed Guid and gathers the Guids in Values. Callers can
 * match a role's type identifier against a named field, or check whether it is one of the known
 * types. Each field is parsed from its braced text once, when the class is first used, and cannot
 * be reassigned afterwards.
 */
using System;
using System.Collections.Generic;


namespace Lantedor.Sdk.Rest.Client.Client.Enumerations
{
    /// <summary>
    /// Being static, this class cannot be instantiated, unlike the string name classes, which carry
    /// an empty public constructor.
    /// </summary>
    public static class RoleGuids
    {
		/// <summary>
		/// C# has no const form for Guid, so these are static readonly fields. The Guid constructor
		/// accepts the braced hexadecimal form used here; a malformed string would throw
		/// FormatException during type initialization, which surfaces as
		/// TypeInitializationException on first use.
		/// </summary>
		public static readonly Guid AccessManager = new Guid("{c04c211f-384b-4529-91f3-7129ffa100e0}");
		public static readonly Guid SharingManager = new Guid("{be1ce618-e55e-45b7-8e42-499f0e88bcce}");
		public static readonly Guid MobileCredentialManagerRole = new Guid("{6331f060-d93c-4dd2-9adc-dba72c4eac59}");
		public static readonly Guid ActiveDirectory = new Guid("{6b9722d5-6ca8-4104-b2b6-a40dd46b7616}");
		public static readonly Guid DirectoryFailover = new Guid("{2303fc88-ca03-4f3e-b8de-652d8b8a4b35}");
		public static readonly Guid AuthRole = new Guid("{9b7c06f7-ed2e-46f1-b486-54feb38b5452}");
		public static readonly Guid Federation = new Guid("{fe3380c2-3c2c-4997-9eb1-143c8947a0fa}");
		public static readonly Guid HealthMonitoring = new Guid("{6adeaf49-2843-4695-9430-c20d2884c8cc}");
		public static readonly Guid IntrusionDetection = new Guid("{e5158ced-6d26-4a60-b788-59fb1aec3c9d}");
		public static readonly Guid LicensePlateManager = new Guid("{1cb17dad-049d-491d-8406-b1c9c2eeb395}");
		public static readonly Guid Omnicast = new Guid("{e4a1a403-299f-40b2-a8af-3ca1223c4837}");
		public static readonly Guid Plugin = new Guid("{276ed751-bb08-4755-9a59-82b6d855d9ce}");
		public static readonly Guid PointOfSale = new Guid("{0ffef791-2583-4c7e-8107-e0e6c741d7cc}");
		public static readonly Guid TaskAutomation = new Guid("{276496e6-e600-41f7-bbfe-ccdcda0b053a}");
		public static readonly Guid WebSdk = new Guid("{b1817f00-672b-4708-bf08-6a8e2e898cdf}");
		public static readonly Guid ZoneManagement = new Guid("{f7e2737f-c84c-46a3-93fb-29bd4dec60dc}");
		public static readonly Guid Archiver = new Guid("{ff0090c3-0375-4dbb-b4e5-780dab5014ee}");
		public static readonly Guid AuxiliaryArchiver = new Guid("{f0ccf0cf-476e-41fd-8218-30cd4dffbc2a}");
		public static readonly Guid StreamManagement = new Guid("{c4dba4b9-8c5c-4b86-84a2-0394829a5a82}");
		public static readonly Guid MediaGateway = new Guid("{cee443eb-47fd-453d-aaa8-08d0781c1e62}");
		public static readonly Guid PrivacyProtector = new Guid("{8da59415-3552-45b5-abdf-9df0ed280886}");
		public static readonly Guid MapManagerRole = new Guid("{5908fc43-64e9-439b-a35f-22611f7c2598}");
		public static readonly Guid AutomationRole = new Guid("{c0e1aa70-1b23-4170-a0a1-03d80877b5d5}");
		public static readonly Guid IngestionRole = new Guid("{d4376829-44d5-4bb9-9830-a111ff4b128b}");
		public static readonly Guid WebApplication = new Guid("{e817cce6-4375-4534-ad00-187ec0b5ff8e}");
		public static readonly Guid SimulationRole = new Guid("{c8d0c1da-5dc8-481e-a369-9872afbdf9fc}");
		public static readonly Guid BwcManager = new Guid("{87f13c8b-240a-485d-abc0-0826b8d0aad6}");
		public static readonly Guid UnitAssistantRole = new Guid("{b31b061a-273a-45ed-bb8f-694b5a97a39a}");
		public static readonly Guid ReverseTunnelServer = new Guid("{abb13073-d718-4287-a640-323f0e31f787}");
		public static readonly Guid ReverseTunnelClientRole = new Guid("{85714724-74cd-4a91-a7de-90a099939f67}");
		public static readonly Guid RestRole = new Guid("{94477a58-8d8d-44a6-b5a7-52827bf38f23}");
		public static readonly Guid MobileRole = new Guid("{4f836034-5133-4e28-9ea5-38261d842435}");
		/// <summary>
		/// A role added here also needs a line in Values, or lookups that scan Values will not find
		/// it.
		/// </summary>
		public static readonly Guid CloudArchiveRole = new Guid("{83048a6e-40e5-481d-bdc9-e2a754e7bf26}");

		/// <summary>
		/// Field initializers run in textual order, so every Guid above is assigned before this
		/// list is built; moving Values above the fields would fill it with unassigned default
		/// values. Guid is a value type, so the list holds copies, and Contains compares them by
		/// value.
		/// </summary>
		public static List<Guid> Values { get; private set; } = new List<Guid>
		{
			AccessManager,
			SharingManager,
			MobileCredentialManagerRole,
			ActiveDirectory,
			DirectoryFailover,
			AuthRole,
			Federation,
			HealthMonitoring,
			IntrusionDetection,
			LicensePlateManager,
			Omnicast,
			Plugin,
			PointOfSale,
			TaskAutomation,
			WebSdk,
			ZoneManagement,
			Archiver,
			AuxiliaryArchiver,
			StreamManagement,
			MediaGateway,
			PrivacyProtector,
			MapManagerRole,
			AutomationRole,
			IngestionRole,
			WebApplication,
			SimulationRole,
			BwcManager,
			UnitAssistantRole,
			ReverseTunnelServer,
			ReverseTunnelClientRole,
			RestRole,
			MobileRole,
			CloudArchiveRole,
		};

	}
}
