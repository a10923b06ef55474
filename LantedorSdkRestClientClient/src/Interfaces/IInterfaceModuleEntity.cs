/*
 * An interface module entity seen as settable strings for firmware, type, address, maker, model,
 * names and status, plus a tamper flag, the Guid of its unit and an XML info string.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The InterfaceModuleEntity entity as its callers see it.</summary>
    public interface IInterfaceModuleEntity : IEntity
    {
        String FirmwareVersion { get; set; }
        String InterfaceType { get; set; }
        String IPAddress { get; set; }
        String Manufacturer { get; set; }
        String Model { get; set; }
        String PhysicalName { get; set; }
        String Status { get; set; }
        bool Tamper { get; set; }
        String UniqueId { get; set; }
        Guid Unit { get; set; }
        String XmlInfo { get; set; }
    }
}
