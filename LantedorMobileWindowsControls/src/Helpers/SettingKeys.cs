/*
 * Holds the string keys for the app's settings, each written as a GUID in text form. Being const
 * fields, the values are copied into every caller at compile time, so changing one means
 * rebuilding whatever uses it. The strings are not normalized: some carry braces and some do not,
 * and letter case varies, so each key is defined by its exact characters.
 */
namespace Lantedor.Mobile.Windows.Controls.Helpers
{
#pragma warning disable S1118
    public static class SettingKeys
    {
        /// <summary>
        /// This key keeps its braces and the next one has none; both are plain strings and must
        /// stay exactly as written.
        /// </summary>
        public const string AutomaticLock = "{07370A63-BC55-4AC8-BE15-859FF2BAB41A}";
        public const string IsAutoSignIn = "92596CD8-404D-4E71-813D-D56E59ED600F";
        public const string UseBiometrics = "{25021013-ECC9-458E-A48A-3DF761871FA1}";
        public const string PromptedToUseBiometrics = "{C00D3879-43B6-456D-83EB-BEC3431B24F2}";
        public const string IsDarkMode = "02249E0E-1F42-4859-AAA1-DE476025B059";
        /// <summary>
        /// Written in lower case, unlike its neighbours; case is part of the string.
        /// </summary>
        public const string IsLantedorImprovementProgram = "6d899bca-9f50-4afd-892a-233fbccaa0c3";
        public const string HomePage = "7A3F55FB-6B75-471E-A53B-6BAF19FC0F13";
        public const string AllowCellularData = "61F3E6EB-E569-4956-B8A1-A2FE08C416D2";
        public const string Culture = "6FE83F54-D294-4A78-987D-B431DCC24389";
        public const string DistanceUnit = "0077892D-25B6-4642-8AC7-29E5ADC0CA75";
        public const string MaximumNbResults = "74B32410-E970-404A-83A9-42A38C4A6C78";
        public const string QueryTimeout = "6397A030-299B-4374-89E5-39F4B8292E05";
        public const string NotifyAlarms = "9A3A0A4B-63BD-4F89-8FE0-6D74882A893A";
        public const string NotifyGunshots = "A645337C-2521-4DF9-B3E8-FD3A08A35E84";
        public const string NotifyInApp = "0F1A41A4-CEBF-4718-A0AE-56C1D7530957";
        public const string DebugEnabled = "3A49B959-A44B-43BA-83F8-003A72FDB715";
        public const string DisconnectCheckTimeout = "{E6AA7329-BDE0-4287-B97B-FD6D9CC46FFF}";
        public const string ServerConnectionInfo = "{088FDE8F-4CB9-4664-A236-4CA827813E49}";
        public const string AllowTrustedRootCertificatesOnly = "{38DE78DA-8ECC-409A-8283-A40238434BFB}";
        public const string PreventRedirection = "{1F7F4FD2-81AC-4121-8BD1-DE481E27E42F}";
        public const string ShareLocationToSecurityCenterEnabled = "{B226A87D-0983-4B93-8059-7D7F6B1245CC}";
        public const string ShowActiveAlarmsOnly = "{0D2A042A-4881-43F4-9A77-E8992FAA29A9}";
        public const string LastActive = "{1120BB83-1F47-4868-A978-3804D1268692}";
        public const string LastPushNotificationHandle = "{6E86648C-319C-45B2-8C3B-7812D4656FF8}";
        /// <summary>
        /// From here many keys come in pairs sharing a name prefix, one ending in EntityTypesFilter
        /// and one in ShowOfflineEntities.
        /// </summary>
        public const string AreaViewEntityTypesFilter = "{0403FA6A-7C69-4DA8-AF90-2F9DF3109C2C}";
        public const string AreaViewShowOfflineEntities = "{130E629B-9660-487B-A663-BD5D94047CF4}";
        public const string HitRulesEntityTypesFilter = "{77a65d21-47e6-4e89-9927-23a896d3b861}";
        public const string CameraEventsReportEntityTypesFilter = "{d9eb3b19-0a93-48ef-b251-33c03f76441d}";
        public const string CameraEventsReportShowOfflineEntities = "{d9f91d8c-4d5c-4990-a27c-432d9b7c781d}";
        public const string MultiVideoAddCameraEntityTypesFilter = "{bc506da9-b167-4acb-8065-fd14d8c5a983}";
        public const string MultiVideoAddCameraShowOfflineEntities = "{d9e556ef-9ed7-4404-ac41-bff6253b00b1}";
        public const string PlateReportEntityTypesFilter = "{bb948ce3-d964-443c-8267-76bbbed6128f}";
        public const string PlateReportShowOfflineEntities = "{2dfeaab1-fb93-4231-a89c-478cae71470d}";
        public const string MaxCamerasPerPage = "{908364A4-6C60-4BD8-B6AA-C1DC7DB01101}";
        public const string StretchVideoInTile = "{F10AF4D8-B889-40FD-A8BD-15479071A4E1}";
        public const string LiveStreamAspectRatio = "{E4A6C3E8-B64B-48A7-BE94-AAD3D0199ED5}";
        public const string LiveStreamResolution = "{C5A4BC07-1DE2-4487-84A8-33D40E0F9A12}";
        public const string LiveStreamFrameRate = "{4FA60F9F-BCF4-4E7A-89B2-914CFCAE8FC6}";
        /// <summary>
        /// The map and incident keys follow the same pairing, using AllowedEntityTypes and
        /// ShowOffline names.
        /// </summary>
        public const string MapFilterAllowedEntityTypes = "{F03BA992-CC0A-4F04-AEF0-3ED280EA4BB7}";
        public const string MapFilterShowOfflineUsers = "{976C4C02-4D07-42AF-BE29-B5A1C8BFAE75}";
        public const string MapGeolocationMode = "{1d93e04c-193d-4097-81dc-452f0ae83a15}";
        public const string DiagnosticExportFormat = "{E4BA7A47-317A-4C94-BADE-1B07F6389C3E}";
        public const string AreaViewSkipDrawerForCameras = "{67FA1666-9E26-49F9-8D9E-3562DA2ECA4D}";
        public const string IncidentFilterAllowedEntityTypes = "{fba307f7-71ca-4173-8681-1743912f3155}";
        public const string IncidentFilterShowOfflineEntities = "{9a3eb07e-8c70-4c52-ab0a-efb440e8257b}";
        /// <summary>
        /// Any new key needs a fresh GUID string, because copying an existing one would make the
        /// two constants equal.
        /// </summary>
        public const string FavoriteMapPresets = "{4E7531A9-B086-4718-89D1-2A9A543FDE39}";
        public const string AdvancedSettings = "{36C7A88B-7237-4C1F-AC38-C4EEF84EDBC4}";
        public const string CachedDiagnostics = "{fbad4997-b9bd-4567-9c2e-bac44c4f8664}";
    }
#pragma warning restore S1118
}
