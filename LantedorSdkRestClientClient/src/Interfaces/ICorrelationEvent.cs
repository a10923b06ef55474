/*
 * A routable event that carries a single correlation datum.
 */
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICorrelationEvent : IRoutableEvent
	{
        #region Properties
		IDatum DatumValue { get; set; }
        #endregion
    }
}
