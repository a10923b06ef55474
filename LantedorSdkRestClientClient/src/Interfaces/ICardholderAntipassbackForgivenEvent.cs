
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderAntipassbackForgivenEvent its callers use.</summary>
    public interface ICardholderAntipassbackForgivenEvent : ICardholderEvent
    {
        void InitializeAllFields();
    }
}
