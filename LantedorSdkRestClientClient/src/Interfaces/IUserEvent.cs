
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of UserEvent its callers use.</summary>
    public interface IUserEvent : IRoutableEvent
    {
        void InitializeAllFields();
    }
}
