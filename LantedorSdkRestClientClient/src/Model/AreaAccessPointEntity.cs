using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Adds the area and its related lookups to an access point; it declares no type name of its
    /// own, so its type comes from the base access point entity.
    /// </summary>
    public class AreaAccessPointEntity: AccessPointEntity, IAreaAccessPointEntity
    {
        /// <inheritdoc />
        [Field("Area")]
        public Guid Area => GetField<Guid>();

        /// <summary>
        /// Leaves construction to the base access point, so the entity type is the one set there.
        /// </summary>
        public AreaAccessPointEntity() { }

        /// <summary>
        /// Wraps an existing entity so its fields can be read as an area access point.
        /// </summary>
        public AreaAccessPointEntity(IEntity source) : base(source) { }

        #region IAreaAccessPointEntity

        /// <summary>
        /// Get the <see cref="AccessPointEntity"/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="AccessPointEntity"/></returns>
        public async Task<ObservableCollection<IEntity>> GetAccessPointsAsync(IQueryFilter query = null)
        {
            // Uses the false flag, while the rule entity's "AccessPoints" lookup passes true; the
            // two are not interchangeable.
            return await base.GetGuidRelationAsync("AccessPoints", "Id", false, query);
        }

        /// <summary>
        /// Get the <see cref="AccessPointRuleEntity "/> list that contains the access point
        /// </summary>
        /// <param name="query">Query to match the relation</param>
        /// <exception cref="RestErrorException"></exception>
        /// <returns>A list of <see cref="AccessPointRuleEntity "/></returns>
        public async Task<ObservableCollection<IEntity>> GetRulesAsync(IQueryFilter query = null)
        {
            // The relation name is "Rules" here, not "AccessPointRules" as on the cardholder.
            return await base.GetGuidRelationAsync("Rules", "Id", false, query);
        }

        #endregion IAreaAccessPointEntity
    }
}
