namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>A query narrowing the entities of a relation.</summary>
    public interface IQueryFilter : IEntityQuery
    {
    }
}
