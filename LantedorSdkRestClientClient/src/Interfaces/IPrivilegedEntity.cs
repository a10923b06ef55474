#pragma warning disable 1591
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Collections.ObjectModel;
    using Lantedor.Sdk.Rest.Client.Attributes;
    using Lantedor.Sdk.Rest.Client.Client.Queries;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Supported by: Authentication, LoginProvider
    /// </summary>
    public interface IPrivilegedEntity : IEntity, IRestObject
    {
        /// <summary>
        /// Fields with FieldValidFlags(262144u) (archive limits, burning inheritance, PTZ, remote
        /// control) form one group, separate from the 2u group used for log-off, email and security
        /// level.
        /// </summary>
        [Field("ArchiveViewingLimitation")]
        [FieldValidFlags(262144u)]
        TimeSpan ArchiveViewingLimitation
        {
            get;
            set;
        }

        /// <summary>
        /// The duration and the minute count both describe the auto log-off and are separate
        /// writable fields, so one can be written without the other; nothing here keeps them in
        /// step. For example 30 minutes is TimeSpan 00:30:00 and 30 in minutes.
        /// </summary>
        [Field("AutoLogOffDuration")]
        [FieldValidFlags(2u)]
        TimeSpan AutoLogOffDuration
        {
            get;
            set;
        }

        [Field("AutoLogOffDurationInMinutes")]
        [FieldValidFlags(2u)]
        int AutoLogOffDurationInMinutes
        {
            get;
            set;
        }

        /// <summary>
        /// Domain has no FieldValidFlags, unlike the email address next to it.
        /// </summary>
        [Field("Domain")]
        string Domain
        {
            get;
            set;
        }

        [Field("EmailAddress")]
        [FieldValidFlags(2u)]
        string EmailAddress
        {
            get;
            set;
        }

        /// <summary>
        /// The two Inherit flags sit with the limitation and burning settings in the 262144u group.
        /// </summary>
        [Field("InheritArchiveViewingLimitationFromUserGroup")]
        [FieldValidFlags(262144u)]
        bool InheritArchiveViewingLimitationFromUserGroup
        {
            get;
            set;
        }

        [Field("InheritUserBurningConfigurationFromUserGroup")]
        [FieldValidFlags(262144u)]
        bool InheritUserBurningConfigurationFromUserGroup
        {
            get;
            set;
        }

        /// <summary>
        /// IsAdministrator and QualifiedName are read only: the client can read them but not set
        /// them through this interface.
        /// </summary>
        [Field("IsAdministrator")]
        bool IsAdministrator
        {
            get;
        }

        [Field("IsAutoLogOffInherited")]
        [FieldValidFlags(2u)]
        bool IsAutoLogOffInherited
        {
            get;
            set;
        }

        [Field("IsSecurityLevelInherited")]
        [FieldValidFlags(2u)]
        bool IsSecurityLevelInherited
        {
            get;
            set;
        }

        [Field("QualifiedName")]
        string QualifiedName
        {
            get;
        }

        /// <summary>
        /// SecurityLevel is a byte, so it takes values from 0 to 255; its inheritance flag is a
        /// separate field.
        /// </summary>
        [Field("SecurityLevel")]
        [FieldValidFlags(2u)]
        byte SecurityLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether a privilege is granted to entity.
        /// </summary>
        /// <param name="privilege">The privilege.</param>
        /// <param name="entity">The entity to check privilege onto.</param>
        /// <param name="token">Cancellation token (Optional).</param>
        /// <returns>True or false</returns>
        Task<bool> IsPrivilegeGrantedAsync(Guid privilege, Guid entity, CancellationToken? token = default);

        /// <summary>
        /// Gets all the entities corresponding to the given query in the PartitionAdmins collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(2u)]
        Task<ObservableCollection<IEntity>> GetPartitionAdminsAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the PartitionExceptions collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(2u)]
        Task<ObservableCollection<IEntity>> GetPartitionExceptionsAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the PartitionUserAccess collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(256u)]
        Task<ObservableCollection<IEntity>> GetPartitionUserAccessAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets all the entities in the Privileges collection.
        /// </summary>
        /// <returns>ObservableCollection containing all the Privileges entities.</returns>
        [FieldValidFlags(2u)]
        Task<ObservableCollection<IPrivilege>> GetPrivilegesAsync();

        /// <summary>
        /// Get all ptz priorities for all Ptz cameras to which this entity has priorities.
        /// </summary>
        [FieldValidFlags(262144u)]
        Task<ObservableCollection<IPtzPriority>> GetPtzPrioritiesAsync();

        /// <summary>
        /// Get all ptz priorities for all Ptz cameras to which this entity has priorities, including inherited ones.
        /// </summary>
        [FieldValidFlags(262144u)]
        Task<ObservableCollection<IPtzPriority>> GetPtzPrioritiesRecursiveAsync();

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the RelatedAlarms collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(8192u)]
        Task<ObservableCollection<IEntity>> GetRelatedAlarmsAsync(IQueryFilter query = null);

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the RemoteControllable collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(262144u)]
        Task<ObservableCollection<IEntity>> GetRemoteControllableAsync(IQueryFilter query = null);

        /// <summary>
        /// Sends a message to sessions.
        /// </summary>
        /// <param name="message">The message to send.</param>
        /// <param name="timeoutDuration">The duration to display the message.</param>
        /// <param name="token">Cancellation token (Optional).</param>
        Task<IRestResponse> SendMessageAsync(string message, int? timeoutDuration, CancellationToken? token = default);

        /// <summary>
        /// Gets the entity's user burning configuration. The entity can be a user or a user group.
        /// </summary>
        [FieldValidFlags(262144u)]
        Task<IUserBurningConfiguration> GetUserBurningConfigurationAsync();

        /// <summary>
        ///  Gets all the entities corresponding to the given query in the Usergroups collection.
        /// </summary>
        /// <param name="query"> The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the entities returned by the query.</returns>
        [FieldValidFlags(4u)]
        Task<ObservableCollection<IEntity>> GetUsergroupsAsync(IQueryFilter query = null);

        /// <summary>
        /// Gets all the entities in the hierarchy Usergroups collection.
        /// </summary>
        /// <param name="query">The query to filter entities. (default = null).</param>
        /// <returns>ObservableCollection containing all the Usergroups entities.</returns>
        Task<ObservableCollection<IEntity>> GetUsergroupsRecursiveAsync(IQueryFilter query = null);
    }
}
