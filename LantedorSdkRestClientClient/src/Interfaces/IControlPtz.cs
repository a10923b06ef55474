using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The members of ControlPtz its callers use.</summary>
    public interface IControlPtz : IFieldObject
    {
        string Command { get; set; }
        Guid? UserId { get; set; }
        void InitializeAllFields();
    }
}
