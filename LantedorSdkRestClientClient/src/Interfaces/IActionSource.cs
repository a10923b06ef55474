using Lantedor.Sdk.Rest.Client.Client.Args;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>
    /// Interface for the action-source
    /// </summary>
    public interface IActionSource : ISecurityCenterService, IRestService
    {
        /// <summary>
        /// Occurs when SignalR client receives an action from the SignalR-server
        /// </summary>
        event EventHandler<ActionReceivedArgs> ActionReceived;

        /// <summary>
        /// Registers the class-instance of an action-command
        /// </summary>
        /// <param name="actionType">Type of the action</param>
        /// <param name="actionClass">Type of the action class</param>
        void RegisterActionType(string actionType, Type actionClass);
    }
}
