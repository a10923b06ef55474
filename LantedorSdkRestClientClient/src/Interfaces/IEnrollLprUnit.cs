/*
 * Holds what enrolling an Lpr unit takes: the role id, a unit name, address and port, and a user
 * name and password. Here the port is not nullable.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of EnrollLprUnit its callers use.</summary>
    public interface IEnrollLprUnit : IFieldObject
    {
        Guid Role { get; set; }
        string UnitName { get; set; }
        string Address { get; set; }
        int Port { get; set; }
        string Username { get; set; }
        string Password { get; set; }
        void InitializeAllFields();
    }
}
