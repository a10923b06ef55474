using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of AuxRecordingMode its callers use.</summary>
    public interface IAuxRecordingMode : IFieldObject
    {
        int Id { get; set; }
        string Mode { get; set; }
        System.Guid? ScheduleId { get; set; }
        void InitializeAllFields();
    }
}
