namespace Lantedor.Sdk.Rest.Client.Role
{
    /// <summary>
    /// A REST role service as its plugins see it.
    /// </summary>
    /// <typeparam name="U">Type of the role's configuration.</typeparam>
    public interface IService<U> where U : Config.RestRoleConfigToolData, new()
    {
    }
}
