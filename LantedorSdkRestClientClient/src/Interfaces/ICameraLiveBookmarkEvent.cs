
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CameraLiveBookmarkEvent its callers use.</summary>
    public interface ICameraLiveBookmarkEvent : ICameraEvent
    {
        void InitializeAllFields();
    }
}
