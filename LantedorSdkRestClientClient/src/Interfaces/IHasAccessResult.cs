using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HasAccessResult its callers use.</summary>
    public interface IHasAccessResult : IFieldObject
    {
        void InitializeAllFields();
    }
}
