using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UnitManager its callers use.</summary>
    public interface IUnitManager : IFieldObject
    {

    }
}
