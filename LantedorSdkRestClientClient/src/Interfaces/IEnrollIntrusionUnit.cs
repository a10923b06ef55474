/*
 * Holds what enrolling an intrusion unit takes: role and extension ids, the address, serial,
 * manufacturer, product and settings strings, and a partition id and port that are nullable and
 * may be left unset.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EnrollIntrusionUnit its callers use.</summary>
    public interface IEnrollIntrusionUnit : IFieldObject
    {
        Guid Role { get; set; }
        Guid ExtensionId { get; set; }
        string Address { get; set; }
        string Serial { get; set; }
        string Manufacturer { get; set; }
        string Product { get; set; }
        string Settings { get; set; }
        Guid? Partition { get; set; }
        int? Port { get; set; }
        void InitializeAllFields();
    }
}
