using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardAndPinSetting its callers use.</summary>
    public interface ICardAndPinSetting : IFieldObject
    {
        string Side { get; set; }
        void InitializeAllFields();
    }
}
