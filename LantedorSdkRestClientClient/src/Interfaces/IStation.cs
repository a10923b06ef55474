/*
 * Describes a station as an IFieldObject: its name, principal id, public key and certificate
 * thumbprints, and the server IP addresses and port it uses.
 */
using Lantedor.Sdk.Rest.Client.Attributes;
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// This interface specify the structure of a station
    /// </summary>
    public interface IStation : IFieldObject
    {
        IList<string> CertificateThumbprints { get; set; }

        string Name { get; set; }

        int PrincipalId { get; set; }

        string PublicKey { get; set; }

        IList<string> ServerIPAddresses { get; set; }

        /// <summary>
        /// ServerPort is a ushort, so its value always lies between 0 and 65535.
        /// </summary>
        ushort ServerPort { get; set; }
    }
}
