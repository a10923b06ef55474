using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of VideoQualityPreset its callers use.</summary>
    public interface IVideoQualityPreset : IFieldObject
    {
        int FrameRate { get; set; }
        string Resolution { get; set; }
        void InitializeAllFields();
    }
}
