
namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of CardholderAccessGrantConfirmationRequestedEvent its callers use.</summary>
    public interface ICardholderAccessGrantConfirmationRequestedEvent : ICardholderIdentityValidationEvent
    {
        double BiometricScore { get; set; }
        void InitializeAllFields();
    }
}
