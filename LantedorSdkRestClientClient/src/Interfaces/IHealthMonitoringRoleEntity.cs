
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The HealthMonitoringRoleEntity entity as its callers see it.</summary>
    public interface IHealthMonitoringRoleEntity : IRoleEntity
    {

    }
}
