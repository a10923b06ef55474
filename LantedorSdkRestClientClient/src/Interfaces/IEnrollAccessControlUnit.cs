/*
 * Holds what enrolling an access control unit takes: the role and extension ids, the unit's
 * address, and a user name and password.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EnrollAccessControlUnit its callers use.</summary>
    public interface IEnrollAccessControlUnit : IFieldObject
    {
        Guid Role { get; set; }
        Guid ExtensionId { get; set; }
        string Address { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        void InitializeAllFields();
    }
}
