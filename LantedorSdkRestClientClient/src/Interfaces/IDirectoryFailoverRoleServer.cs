/*
 * A server in a directory failover role, with a gateway-only flag and a nullable disaster recovery
 * flag.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDirectoryFailoverRoleServer : IFieldObject
    {
        Guid Id { get; set; }
        bool IsGatewayOnly { get; set; }
        bool? IsDisasterRecovery { get; set; }
    }
}
