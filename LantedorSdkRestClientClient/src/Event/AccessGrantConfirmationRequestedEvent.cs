using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// The event name here must match the name the server sends, or this type will not be chosen
    /// for that event.
    /// </summary>
    [Event("AccessGrantConfirmationRequested")]
    public class AccessGrantConfirmationRequestedEvent : IdentityValidationEvent, IAccessGrantConfirmationRequestedEvent
    {
        /// <summary> The biometric score of the user who requested access. </summary>
        [Field("BiometricScore")]
        public double BiometricScore
        {
            get => GetField<double>("BiometricScore");
            set => SetField(value, "BiometricScore");
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public AccessGrantConfirmationRequestedEvent() : base()
        { }

        /// <summary>
        /// Initialize all fields
        /// </summary>
        public override void InitializeAllFields()
        {
            // Inherited fields are initialized before the score is set to 0.0, so the score
            // default is always present.
            base.InitializeAllFields();
            SetField("BiometricScore", 0.0);
        }
    }
}
