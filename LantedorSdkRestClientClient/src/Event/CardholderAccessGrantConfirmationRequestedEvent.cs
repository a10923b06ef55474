using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// The Event attribute binds this class to the CardholderAccessGrantConfirmationRequested name;
    /// it inherits the identity validation fields.
    /// </summary>
    [Event("CardholderAccessGrantConfirmationRequested")]
    public class CardholderAccessGrantConfirmationRequestedEvent : CardholderIdentityValidationEvent, ICardholderAccessGrantConfirmationRequestedEvent
    {
        /// <summary>
        /// The score that shows how closely cardholder provided biometrics is matching with the credentials stored in Security Center. 0 To 1 with 0 being worst and 1 being perfect match.
        /// </summary>
        [Field("BiometricScore")]
        public double BiometricScore
        {
            get => GetField<double>();
            set => SetField(value);
        }

        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            base.InitializeAllFields();
            // BiometricScore resets to 0, which on the documented 0 to 1 scale is the worst match.
            SetField("BiometricScore", 0d);
        }
    }
}
