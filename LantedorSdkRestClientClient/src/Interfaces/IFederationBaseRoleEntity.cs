
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The FederationBaseRoleEntity entity as its callers see it.</summary>
    public interface IFederationBaseRoleEntity : IRoleEntity
    {
        string IP { get; set; }
        string Password { get; set; }
        int Port { get; set; }
        int StreamingVersion { get; }
        string Username { get; set; }
    }
}
