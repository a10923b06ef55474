using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using Newtonsoft.Json;
using static Lantedor.Sdk.Rest.Client.Client.SecurityCenterClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Configuration of the system
    /// </summary>
    public interface ISystemConfigurationEntity : IEntity
    {
        #region Properties
        /// <summary>
        /// System configuration; fields marked FieldValidFlags carry that flag mask, and the two
        /// threat level fields use a mask of their own.
        /// </summary>
        [Field("EnhancedPtzOnAllNewUnit")]
        bool EnhancedPtzOnAllNewUnit { get; set; }

        [Field("IsFirstRun")]
        bool IsFirstRun { get; set; }

        [Field("MappingType")]
        string MappingType { get; set; }

        /// <summary>
        /// The size limit is given in kilobytes, so 1024 means one megabyte.
        /// </summary>
        [Field("MaxImageFileSizeInKB")]
        [FieldValidFlags(0x00000002)]
        int MaxImageFileSizeInKB { get; set; }

        /// <summary>
        /// The password rules below are plain integers with no range enforced here.
        /// </summary>
        [Field("PasswordExpiryNotificationPeriod")]
        [FieldValidFlags(0x00000002)]
        int PasswordExpiryNotificationPeriod { get; set; }

        [Field("PasswordMinCharacter")]
        [FieldValidFlags(0x00000002)]
        int PasswordMinCharacter { get; set; }

        [Field("PasswordMinLowerCharacter")]
        [FieldValidFlags(0x00000002)]
        int PasswordMinLowerCharacter { get; set; }

        [Field("PasswordMinNumericalCharacter")]
        [FieldValidFlags(0x00000002)]
        int PasswordMinNumericalCharacter { get; set; }

        [Field("PasswordMinSpecialCharacter")]
        [FieldValidFlags(0x00000002)]
        int PasswordMinSpecialCharacter { get; set; }

        [Field("PasswordMinUpperCharacter")]
        [FieldValidFlags(0x00000002)]
        int PasswordMinUpperCharacter { get; set; }

        [Field("SecurityLevel")]
        [FieldValidFlags(0x00000002)]
        int SecurityLevel { get; set; }

        /// <summary>
        /// Holds the identifier of the threat level, not the threat level entity.
        /// </summary>
        [Field("ThreatLevel")]
        [FieldValidFlags(0x00800000)]
        Guid ThreatLevel { get; set; }

        /// <summary>
        /// The active threat level count is read only.
        /// </summary>
        [Field("TotalActiveThreatLevelCount")]
        [FieldValidFlags(0x00800000)]
        int TotalActiveThreatLevelCount { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Get activity trails configured on the system
        /// </summary>
        /// <returns></returns>
		Task<ObservableCollection<IActivityTrailConfig>> GetActivityTrailsAsync();

        /// <summary>
        /// Get custom field types.
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00000002)]
		Task<ObservableCollection<ICustomFieldTypeDescriptor>> GetCustomDataTypesAsync();

        /// <summary>
        /// Get custom entity type descriptor types.
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x20000000)]
        Task<ObservableCollection<ICustomEntityTypeDescriptor>> GetCustomEntityTypeDescriptorsAsync();

        /// <summary>
        /// Get custom events
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00004000)]
		Task<ObservableCollection<ICustomEvent>> GetCustomEventsAsync();

        /// <summary>
        /// Get custom fields configuration.
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00001000)]
		Task<ObservableCollection<ICustomFieldConfig>> GetCustomFieldConfigAsync();

        /// <summary>
        /// Get default system map entity guid.
        /// </summary>
        /// <returns>Default system map entity guid.</returns>
		Task<Guid> GetDefaultSystemMapAsync();

        /// <summary>
        /// Validates user frozen session using an empty signature.
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>Valid when user session frozen</returns>
		Task<IRestResponse> FrozenSessionTestAsync(CancellationToken? token = null);

        /// <summary>
        /// Checks if the given privilege or product id is supported by the system license.
        /// </summary>
        /// <param name="id">Privilege(s) product code</param>
        /// <param name="token">Cancellation token.</param>
        /// <returns></returns>
		Task<bool> IsPrivilegeLicenseSupportedAsync(
            Guid id, CancellationToken? token = null);

        /// <summary>
        /// Get the license details for a specified application
        /// </summary>
        /// <returns></returns>
		  Task<IFieldObject> GetLicenseDetailsAsync();

        /// <summary>
        /// Return license usage report.
        /// </summary>
        /// <returns></returns>
		Task<ObservableCollection<ILicenseUsage>> GetLicenseUsageAsync();

        /// <summary>
        /// Get list of reasons to accept the license plate.
        /// </summary>
        /// <returns></returns>
		Task<List<IFieldObject>> GetLprAcceptReasonsAsync();

        /// <summary>
        /// Get list of mandatory and optional annotation fields.
        /// </summary>
        /// <returns></returns>
		Task<List<IFieldObject>> GetLprAnnotationFieldsDefinitionsAsync();

        /// <summary>
        /// Get list of reasons to reject the license plate for the hotlist.
        /// </summary>
        /// <returns></returns>
		Task<List<IFieldObject>> GetLprHotlistRejectReasonsAsync();

        /// <summary>
        /// Get list of reasons to reject the license plate for the overtime.
        /// </summary>
        /// <returns></returns>
		Task<List<IFieldObject>> GetLprOvertimetRejectReasonsAsync();

        /// <summary>
        /// Get list of reasons to reject the license plate for the permit.
        /// </summary>
        /// <returns></returns>
		Task<List<IFieldObject>> GetLprPermitRejectReasonsAsync();

        /// <summary>
        /// Get map provider list configured on the system
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x20000000)]
        Task<ObservableCollection<IMapProvider>> GetMapProvidersAsync();

        /// <summary>
        /// Gets members of the SystemConfiguration. Currently only returns the entity manager.
        /// </summary>
        /// <returns></returns>
        [FieldValidFlags(0x00080000)]
        Task<ObservableCollection<IEntity>> GetMembersAsync(IQueryFilter query = null);

        /// <summary>
        /// Returns the partitions at the root of the partition hierarchy.
        /// </summary>
        /// <returns></returns>
		Task<ObservableCollection<IEntity>> GetRootPartitionsAsync(IQueryFilter query = null);

        /// <summary>
        /// Send activity trails
        /// </summary>
        /// <param name="value"></param>
        /// <param name="token"></param>
        /// <returns></returns>
		Task<IRestResponse> SendActivityTrailsAsync(INewActivityTrail value, CancellationToken? token = null);

        #endregion
        
    }
}
