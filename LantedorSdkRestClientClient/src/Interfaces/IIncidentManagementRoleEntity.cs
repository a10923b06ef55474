
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The IncidentManagementRoleEntity entity as its callers see it.</summary>
    public interface IIncidentManagementRoleEntity : IRoleEntity
    {

    }
}
