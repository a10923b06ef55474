namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    using System;
    using Lantedor.Sdk.Rest.Client.Connection;
    using Lantedor.Sdk.Rest.Client.Client.Args;

    /// <summary>
    /// The RequestReceived event handler is used for calback events.
    /// </summary>
    public interface IRequestSource : ISecurityCenterService, IRestService
    {
        /// <summary>
        /// Event received by LPR page from the SDK implementation.
        /// </summary>
        event EventHandler<RequestReceivedArgs> RequestReceived;
    }
}
