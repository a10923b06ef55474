namespace Lantedor.Sdk.Rest.Client.Client.Operations
{
    /// <summary>The changes of an entity a wait can be for, as valid flags.</summary>
    internal static class NotificationAction
    {
        /// <summary>Any change of the entity.</summary>
        public const uint Modified = uint.MaxValue;
    }
}
