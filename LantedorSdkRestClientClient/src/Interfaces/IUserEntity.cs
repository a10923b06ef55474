/*
 * A privileged user entity with many settable preferences, remembered last selections and a few
 * read-only values. It also has async calls for hot actions, user settings and a password change
 * that takes both the new and the old value.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The UserEntity entity as its callers see it.</summary>
    public interface IUserEntity : IPrivilegedEntity
    {
        /// <summary>
        /// IncludeAuditMetadata, IsDomainDisplayed, QueryUsingDeviceTimeZones and
        /// PasswordLastModified have only getters, so callers cannot set them through this
        /// interface.
        /// </summary>
        bool IncludeAuditMetadata { get; }
        bool IsActive { get; set; }
        bool IsDomainDisplayed { get; }
        bool IsOptionsAlreadyImported { get; set; }
        bool IsPrivateTasksSortedByType { get; set; }
        bool IsPublicTasksSortedByType { get; set; }
        bool ShowAllIncidentsOnDefaultMap { get; set; }
        bool ShowMapAssistant { get; set; }
        bool SkipPtzEvaluation { get; set; }
        bool AreIncidentMonitoringTasksSynchronized { get; set; }
        bool AutoLogOffIsActivated { get; set; }
        bool AutomaticallyChangeIncidentState { get; set; }
        Guid DefaultMapId { get; set; }
        string DefaultMeasurementSystem { get; set; }
        string FirstName { get; set; }
        bool HideAreaViewForIncident { get; set; }
        bool OpenIncidentContentInSpecificScreen { get; set; }
        string WebClientLanguage { get; set; }
        bool UseTimezoneAbbreviations { get; set; }
        bool QueryUsingDeviceTimeZones { get; }
        bool UseDeviceTimezone { get; set; }
        string SpecificTimezone { get; set; }
        /// <summary>
        /// The LastSelected properties are mostly entity Guids, with a TimeSpan, ints and bools
        /// among them.
        /// </summary>
        Guid LastSelectedBadgeTemplate { get; set; }
        bool LastSelectedBypassAntipassbackRulesOption { get; set; }
        Guid LastSelectedCameraForSnapshot { get; set; }
        Guid LastSelectedCardholderGroup { get; set; }
        int LastSelectedCredentialConfiguration { get; set; }
        Guid LastSelectedCredentialFormat { get; set; }
        Guid LastSelectedPartition { get; set; }
        TimeSpan LastSelectedVisitorExpirationTime { get; set; }
        Guid LastSelectedVisitorEscort { get; set; }
        Guid LastSelectedVisitorEscort2 { get; set; }
        bool LastSelectedVisitorEscortMandatory { get; set; }
        Guid LastSelectedVisitorGroup { get; set; }
        bool LastSelectedSaveAsPublicTask { get; set; }
        int LastSelectedTemporaryCardExpiration { get; set; }
        bool LastSelectedUseExtendedGrantTimeOption { get; set; }
        int MaxConcurrentLogons { get; set; }
        string MeasurementSystem { get; set; }
        Guid MinumumIncidentPriorityInTray { get; set; }
        bool NeedChangePassword { get; set; }
        bool ObfuscateEntityNames { get; set; }
        string Password { get; set; }
        int PasswordExpiration { get; set; }
        DateTime PasswordLastModified { get; }
        /// <summary>
        /// Tags ThumbnailId with the Identity member of ClassFlags, passed as its uint value 0x1.
        /// </summary>
        [FieldValidFlags((uint)ClassFlags.Identity)]
        Guid ThumbnailId { get; set; }
        string LastName { get; set; }
        string LastMobileApplicationId { get; set; }
        Task<ObservableCollection<IHotAction>> GetHotActionsAsync();
        /// <summary>
        /// Takes the new value first and the old value second, so swapping the two string arguments
        /// still compiles but sends the values in the wrong places.
        /// </summary>
        Task<IRestResponse> SafeUpdatePasswordAsync(string newValue, string oldValue, CancellationToken? token = null);
        /// <summary>
        /// GetUserSettingsAsync is overloaded: with no arguments it yields a collection of
        /// settings, and with a setting Guid it yields one setting.
        /// </summary>
        Task<ObservableCollection<IUserSetting>> GetUserSettingsAsync();
        Task<IUserSetting> GetUserSettingsAsync(Guid settingId);
    }
}
