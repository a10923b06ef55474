/*
 * An access point on a door, mapping a settable device Guid and a get-only door Guid to server
 * fields.
 */
using System;
using Lantedor.Sdk.Rest.Client.Attributes;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface IDoorAccessPointEntity : IAccessPointEntity
    {
        #region Properties
        [Field("Device")]
        System.Guid Device { get; set; }

        [Field("Door")]
        System.Guid Door { get; }
        #endregion
    }
}
