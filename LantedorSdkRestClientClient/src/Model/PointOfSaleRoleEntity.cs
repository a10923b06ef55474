/*
 * Point of sale role entity that adds no fields or calls; both constructors defer entirely to
 * RoleEntity.
 */
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Model
{
    /// <summary>
    /// Point of Sale object.
    /// </summary>
    public class PointOfSaleRoleEntity : RoleEntity, IPointOfSaleRoleEntity
    {
        public PointOfSaleRoleEntity() : base() { }
        public PointOfSaleRoleEntity(IEntity source) : base(source) { }
    }
}
