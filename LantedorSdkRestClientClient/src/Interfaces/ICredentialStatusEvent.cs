/*
 * An event with timezone and routing that names the access point and the door side involved, each
 * with a Guid and a description, plus the door side type.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICredentialStatusEvent : ITimezoneEvent, IRoutableEvent
	{
		#region Properties
		Guid AccessPointGuid { get; set; }
		string AccessPointGuidDesc { get; set; }
		Guid DoorSideGuid { get; set; }
		string DoorSideGuidDesc { get; set; }
		string DoorSideGuidType { get; set; }
        #endregion
    }
}
