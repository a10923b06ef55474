/*
 * Holds a health event's timestamp, description and time zone as settable fields, and declares
 * InitializeAllFields.
 */
using System;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of HealthEvent its callers use.</summary>
    public interface IHealthEvent : IFieldObject
    {
        DateTime Timestamp { get; set; }
        string Description { get; set; }
        string Timezone { get; set; }
        void InitializeAllFields();
    }
}
