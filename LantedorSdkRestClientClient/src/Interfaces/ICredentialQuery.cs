/*
 * An entity query for credentials, filtered by access statuses, assignment, credential type and
 * unique ids, and by an expiration time range with a nullable start and end.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialQuery : IEntityQuery
    {
        #region Properties
        List<string> AccessStatus { get; }
        bool? Assigned { get; set; }
        string CredentialType { get; set; }
        string CredentialTypeOrder { get; set; }
        List<string> CredentialUniqueIds { get; }
        DateTime? ExpirationTimeEnd { get; set; }
        DateTime? ExpirationTimeStart { get; set; }
        #endregion
    }
}
