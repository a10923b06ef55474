
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The PointOfSaleRoleEntity entity as its callers see it.</summary>
    public interface IPointOfSaleRoleEntity : IRoleEntity
    {

    }
}
