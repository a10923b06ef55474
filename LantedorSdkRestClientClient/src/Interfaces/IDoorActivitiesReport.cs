/*
 * An access control report filtered by cardholder groups, cardholders, credentials and doors,
 * without the elevator list that the credential reports have.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDoorActivitiesReport : IAccessControlReport
	{
		#region Properties
		List<Guid> CardholderGroups { get; }
        List<Guid> Cardholders { get; }
        List<Guid> Credentials { get; }
        List<Guid> Doors { get; }
        #endregion   
	}
}
