
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CorrelationQueryBaseReport its callers use.</summary>
    public interface ICorrelationQueryBaseReport : IBaseReport
    {

    }
}
