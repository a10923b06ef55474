
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ApplicationEvent its callers use.</summary>
    public interface IApplicationEvent : IRoutableEvent
    {
        void InitializeAllFields();
    }
}
