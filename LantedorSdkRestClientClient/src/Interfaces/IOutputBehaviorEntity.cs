
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The OutputBehaviorEntity entity as its callers see it.</summary>
    public interface IOutputBehaviorEntity : IEntity
    {

    }
}
