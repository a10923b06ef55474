/*
 * An access control report with the same five Guid list filters as the credential activities
 * report: cardholder groups, cardholders, credentials, doors and elevators.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialLastAccessReport : IAccessControlReport
	{
		#region Properties
		List<Guid> CardholderGroups { get; }
        List<Guid> Cardholders { get; }
        List<Guid> Credentials { get; }
        List<Guid> Doors { get; }
        List<Guid> Elevators { get; }
        #endregion   
	}
}
