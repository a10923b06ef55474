
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The BodyWearableCameraRoleEntity entity as its callers see it.</summary>
    public interface IBodyWearableCameraRoleEntity : IRoleEntity
    {

    }
}
