/*
 * Domain settings: domain names, a url, a relying party id, a passive auth switch, and external
 * identity providers described by this same type.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDomain : IFieldObject
    {
        IList<IDomainName> Domains { get; set; }
        string Url { get; set; }
        string RelyingPartyId { get; set; }
        bool EnablePassiveAuth { get; set; }
        IList<IDomain> ExternalIdentityProviders { get; set; }
    }
}
