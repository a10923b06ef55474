using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Connection;
using Newtonsoft.Json.Linq;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Registers this model under the "AccessRules" type name so results of that type can be built
    /// as this class, while the class itself is named for access point rules.
    /// </summary>
    [EntityType(Type, typeof(IAccessPointRuleEntity), typeof(AccessPointRuleEntity))]
    public class AccessPointRuleEntity : Entity, IAccessPointRuleEntity
    {
        /// <summary>
        /// The Field name used with the Query to get only entities of that type.
        /// </summary>
        public const string Type = "AccessRules";

        /// <inheritdoc />
        [Field("AccessPointRuleType")]
        public string AccessPointRuleType { get => GetField(); }

        /// <inheritdoc />
        [Field("DefaultRule")]
        public bool DefaultRule { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("EndTime")]
        public DateTime EndTime { get => GetField<DateTime>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("Positive")]
        public bool Positive { get => GetField<bool>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("Schedule")]
        public Guid Schedule { get => GetField<Guid>(); set => SetField(value); }

        /// <inheritdoc />
        [Field("StartTime")]
        public DateTime StartTime { get => GetField<DateTime>(); set => SetField(value); }

        /// <summary>
        /// Creates a new, empty rule tagged with the "AccessRules" type so the service knows what
        /// kind of entity to create.
        /// </summary>
        public AccessPointRuleEntity() : base(Type) { }

        /// <summary>
        /// Wraps an existing entity, taking its fields and identity from the source rather than
        /// starting empty.
        /// </summary>
        public AccessPointRuleEntity(IEntity source) : base(source) { }

        #region IAccessPointRuleEntity

        /// <summary>
        /// Get the <see cref="AccessPointGroupEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="AccessPointGroupEntity"/></returns>
        public async Task<ObservableCollection<IEntity>> GetAccessPointGroupsAsync(IQueryFilter query = null)
        {
            // Looks up the groups through the "AccessPointGroups" relation matched on "Id"; the
            // true flag differs from the cardholder and area lookups, so keep it per relation when
            // copying.
            return await base.GetGuidRelationAsync("AccessPointGroups", "Id", true, query);
        }

        /// <summary>
        /// Get the <see cref="AccessPointEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="AccessPointEntity"/></returns>
        public async Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null)
        {
            // Same call shape as the group lookup, with the true flag, against the "AccessPoints"
            // relation.
            return await base.GetGuidRelationAsync("AccessPoints", "Id", true, query);
        }

        /// <summary>
        /// Get the <see cref="CardholderEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="CardholderEntity"/></returns>
        public async Task<ObservableCollection<IEntity>> GetCardholdersAsync(IQueryFilter query = null)
        {
            // Unlike the two lookups above, this one passes false; the flag is set per relation,
            // not per class.
            return await base.GetGuidRelationAsync("Cardholders", "Id", false, query);
        }
        #endregion IAccessPointRuleEntity
    }
}
