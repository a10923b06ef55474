/*
 * A routable event for a correlation rule hit, carrying the rule name, the datum that triggered it
 * and the datums correlated with it.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationRuleHitEvent : IRoutableEvent
	{
		#region Properties
		IList<IDatum> CorrelatedDatums { get; set; }
		string RuleName { get; set; }
		IDatum TriggeringDatum { get; set; }
        #endregion
    }
}
