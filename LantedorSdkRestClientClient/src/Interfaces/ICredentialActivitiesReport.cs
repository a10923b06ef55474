/*
 * An access control report filtered by cardholder groups, cardholders, credentials, doors and
 * elevators, each given as a get-only list of Guids.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialActivitiesReport : IAccessControlReport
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
