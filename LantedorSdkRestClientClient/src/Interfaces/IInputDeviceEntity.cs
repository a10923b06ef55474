
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The InputDeviceEntity entity as its callers see it.</summary>
    public interface IInputDeviceEntity : IDeviceEntity
    {
        string InputState { get; set; }
    }
}
