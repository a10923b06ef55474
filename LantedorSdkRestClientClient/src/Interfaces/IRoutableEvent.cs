
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of RoutableEvent its callers use.</summary>
    public interface IRoutableEvent : IEventBase
    {
        void InitializeAllFields();
    }
}
