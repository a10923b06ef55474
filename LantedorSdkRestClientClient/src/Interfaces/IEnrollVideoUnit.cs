/*
 * Holds what enrolling a video unit takes: a role id, address, user name, password and
 * manufacturer. The extension id, port, discovery port and area are nullable, so they may be left
 * unset.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EnrollVideoUnit its callers use.</summary>
    public interface IEnrollVideoUnit : IFieldObject
    {
        Guid? ExtensionId { get; set; }
        Guid Role { get; set; }
        string Address { get; set; }
        int? Port { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        int? DiscoveryPort { get; set; }
        Guid? Area { get; set; }
        string Manufacturer { get; set; }
        void InitializeAllFields();
    }
}
