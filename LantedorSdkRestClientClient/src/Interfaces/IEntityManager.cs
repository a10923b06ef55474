namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>A manager of entities on the server.</summary>
    public interface IEntityManager : IRestObject
    {
    }
}
