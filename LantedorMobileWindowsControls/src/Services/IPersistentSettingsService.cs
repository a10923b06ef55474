/*
 * Declares the contract for a store of application settings that callers both read and write
 * through properties. The settings come in two groups. One group holds restriction flags, each
 * named after a value property with an "Enforced" suffix. The other holds the values themselves,
 * ranging from simple toggles to nested collections. ReadEnforcedSettings takes a string-keyed
 * dictionary of untyped values, GetAllSettingsToString yields a single string, and SettingsUpdated
 * lets listeners subscribe with SettingsUpdatedEventArgs.
 */
using System;
using System.Collections.Generic;
using Lantedor.Mobile.Core;
using Lantedor.Mobile.Core.Geolocation;
using Lantedor.Mobile.Interfaces.Services;
using Lantedor.Media.Gateway.Client.Common;
using Lantedor.Mobile.Client.Model.Notifications;
using Lantedor.Mobile.Windows.Controls.Helpers;
using Lantedor.Resources;
using Lantedor.Workspace;
using Lantedor.Workspace.Common;
using Lantedor.Workspace.SecurityCenterClient;
using Lantedor.Mobile.Core.Diagnostics;

namespace Lantedor.Mobile.Windows.Controls.Services
{
    public interface IPersistentSettingsService
    {
        /// <summary>
        /// Declared with the generic EventHandler, so handlers receive the sender and a
        /// SettingsUpdatedEventArgs instance.
        /// </summary>
        event EventHandler<SettingsUpdatedEventArgs> SettingsUpdated;

        #region Properties

        // RESTRICTION SETTINGS
        bool AutomaticLockEnforced { get; set; }
        bool IsAutoSignInEnforced { get; set; }
        bool PreventRedirectionEnforced { get; set; }
        bool IsLantedorImprovementProgramEnforced { get; set; }
        bool DirectoryNameEnforced { get; set; }
        bool UsernameEnforced { get; set; }
        bool ShareLocationToSecurityCenterEnabledEnforced { get; set; }
        bool DebugEnabledEnforced { get; set; }
        bool HomePageEnforced { get; set; }
        bool CultureEnforced { get; set; }
        bool DistanceUnitEnforced { get; set; }
        bool AllowCellularDataEnforced { get; set; }
        bool AllowTrustedRootCertificatesOnlyEnforced { get; set; }
        bool MaxCamerasPerPageEnforced { get; set; }
        bool UseBiometricsEnforced { get; set; }

        // OTHER SETTINGS
        Dictionary<string, string> AdvancedSettings { get; set; }
        /// <summary>
        /// Each of the fifteen Enforced flags above has a same-named value property in this group,
        /// for example AutomaticLockEnforced pairs with this AutomaticLock; values without a flag,
        /// such as IsDarkMode, have no restriction counterpart here.
        /// </summary>
        TimeSpan AutomaticLock { get; set; }
        bool IsAutoSignIn { get; set; }
        bool UseBiometrics { get; set; }
        /// <summary>
        /// Kept apart from UseBiometrics, so whether the user was prompted and whether biometrics
        /// are on are stored as two independent booleans.
        /// </summary>
        bool PromptedToUseBiometrics { get; set; }
        bool PreventRedirection { get; set; }
        bool IsDarkMode { get; set; }
        GeolocationMode MapGeolocationMode { get; set; }
        bool IsLantedorImprovementProgram { get; set; }
        string DirectoryName { get; set; }
        string Username { get; set; }
        string CustomUrlScheme { get; set; }
        bool ShareLocationToSecurityCenterEnabled { get; set; }
        bool DebugEnabled { get; set; }
        TimeSpan DisconnectCheckTimeout { get; set; }
        Guid HomePage { get; set; }
        Language Culture { get; set; }
        DistanceUnits DistanceUnit { get; set; }
        bool AllowCellularData { get; set; }
        PushNotificationRegistration LastPushNotificationHandle { get; set; }
        FixedSizedQueue<DiagnosticData> CachedDiagnostics { get; set; }
        int MaximumNbResults { get; set; }
        /// <summary>
        /// Plain int with no unit in its type, unlike the TimeSpan-typed DisconnectCheckTimeout;
        /// implementers and callers must agree on the unit.
        /// </summary>
        int QueryTimeout { get; set; }
        bool NotifyAlarms { get; set; }
        bool NotifyGunshots { get; set; }
        bool NotifyInApp { get; set; }
        DateTime LastActive { get; set; }
        ExportFormat DiagnosticExportFormat { get; set; }
        Dictionary<string, ServerConnectionInfo> ServerConnectionInfo { get; set; }
        bool AllowTrustedRootCertificatesOnly { get; set; }
        Dictionary<Guid, Dictionary<Guid, List<string>>> FavoriteMapPresets { get; set; }
        /// <summary>
        /// Most screens from here on pair a bool for offline entities with a List&lt;string&gt; of
        /// entity types; MapFilter pairs its list with MapFilterShowOfflineUsers instead, and
        /// HitRulesEntityTypesFilter has no bool at all.
        /// </summary>
        bool AreaViewShowOfflineEntities { get; set; }
        List<string> AreaViewEntityTypesFilter { get; set; }
        List<string> MapFilterAllowedEntityTypes { get; set; }
        bool MapFilterShowOfflineUsers { get; set; }
        bool AreaViewSkipDrawerForCameras { get; set; }
        bool IncidentFilterShowOfflineEntities { get; set; }
        List<string> IncidentFilterAllowedEntityTypes { get; set; }
        bool PlateReportShowOfflineEntities { get; set; }
        List<string> PlateReportEntityTypesFilter { get; set; }
        List<string> HitRulesEntityTypesFilter { get; set; }
        bool CameraEventsReportShowOfflineEntities { get; set; }
        List<string> CameraEventsReportEntityTypesFilter { get; set; }
        bool MultiVideoAddCameraShowOfflineEntities { get; set; }
        List<string> MultiVideoAddCameraEntityTypesFilter { get; set; }
        bool ShowActiveAlarmsOnly { get; set; }
        int MaxCamerasPerPage { get; set; }
        AspectRatio LiveStreamAspectRatio { get; set; }
        Resolution LiveStreamResolution { get; set; }
        int LiveStreamFrameRate { get; set; }

        #endregion

        string GetAllSettingsToString();
        /// <summary>
        /// Values arrive as object, so any typed use of an entry needs a cast or conversion to the
        /// matching property's type.
        /// </summary>
        void ReadEnforcedSettings(Dictionary<string, object> enforcedSettings);
    }
}
