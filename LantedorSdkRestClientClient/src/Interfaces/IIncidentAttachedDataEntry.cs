using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of IncidentAttachedDataEntry its callers use.</summary>
    public interface IIncidentAttachedDataEntry : IFieldObject
    {
        string Id { get; set; }
        string Data { get; set; }
        void InitializeAllFields();
    }
}
