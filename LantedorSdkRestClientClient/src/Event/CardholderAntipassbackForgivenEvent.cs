/*
 * Models a cardholder event that adds no fields of its own, so its fields and their defaults all
 * come from CardholderEvent and the classes above it.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Client.Interfaces;

namespace Lantedor.Sdk.Rest.Client.Client.Event
{
    /// <summary>
    /// Registered under the event name AreaAntipassbackForgiven.
    /// </summary>
    [Event("AreaAntipassbackForgiven")]
    public class CardholderAntipassbackForgivenEvent : CardholderEvent, ICardholderAntipassbackForgivenEvent
    {
        /// <summary>
        /// Initializes all fields to their default values.
        /// </summary>
        public override void InitializeAllFields()
        {
            // Defaults come only from the base chain, which sets Cardholder to Guid.Empty.
            base.InitializeAllFields();
        }
    }
}
