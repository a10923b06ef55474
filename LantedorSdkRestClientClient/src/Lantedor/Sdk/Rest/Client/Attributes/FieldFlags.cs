/*
 * Flag enums over uint tag fields, classes, entity data and changes with bit values, so flags
 * combine with bitwise or and are tested with bitwise and. EntityDestinationFlags, in a second
 * namespace, does the same for the servers an entity's data is sent to.
 */
using System;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    // The groups of fields the server loads together; a field's group is named in its FieldValidFlags attribute.

    [Flags]
    public enum FieldValidFlags : uint
    {
        /// <summary>
        /// The values skip bits: 0x2 through 0x10 and 0x800 through 0x10000 are unused, so IsValid
        /// combined with Name is 0x20001.
        /// </summary>
        None = 0,
        IsValid = 0x1,
        IsRunning = 0x20,
        Runtime = 0x40,
        RelationShips = 0x80,
        MonitoringEvents = 0x100,
        Access = 0x200,
        Configuration = 0x400,
        Name = 0x20000,
    }

    [Flags]
    public enum FieldFlags : uint
    {
        None = 0,
        IsRead = 0x1,
        IsQueryable = 0x2,
        IsInvalidateCache = 0x4,
        Can_OVERRIDE = 0x8,
    }

    [Flags]
    public enum ClassFlags : uint
    {
        None = 0,
        Identity = 0x1,
        Security = 0x2,
        AccessControl = 0x4,
    }

    [Flags]
    public enum FieldControlFlags : uint
    {
        None = 0,
        LoadOnDemand = 0x1,
        QueryOnDemand = 0x2,
        RelationOnDemand = 0x4,
        SubObject = 0x8,
        SubObjectIds = 0x10,
    }

    [Flags]
    public enum ValidFlags : uint
    {
        None = 0,
        Load = 0x1,
        Configuration = 0x2,
        Creation = 0x4,
        DatabaseView = 0x8,
    }

    [Flags]
    public enum Flags : uint
    {
        None = 0,
        /// <summary>
        /// Each member is a distinct single bit, so, for example, Deactivated with Icon is 0x2 |
        /// 0x8 = 0xA.
        /// </summary>
        CardholderProperty = 0x1,
        Deactivated = 0x2,
        GeotaggingEnabled = 0x4,
        Icon = 0x8,
        ShortCutInfo = 0x10,
        ThemeId = 0x20,
        IsUpdatedFields = 0x40,
    }

    [Flags]
    public enum EntityDataTypes : uint
    {
        None = 0,
        UserConfigurationData = 0x1,
    }

    [Flags]
    public enum ChangeType : uint
    {
        /// <summary>
        /// Each member is a single bit, so General with Creation is 0x3; None, being zero, never
        /// shows up in a bitwise and test.
        /// </summary>
        None = 0,
        General = 0x1,
        Creation = 0x2,
        Information = 0x4,
        ServerInformation = 0x8,
        ContainmentMembers = 0x10,
        InformationConfigurationOnlyAccessControl = 0x20,
    }
}

namespace Lantedor.Sdk.Rest.Client.ClientSdk
{
    /// <summary>The servers an entity's data is sent to.</summary>
    [Flags]
    public enum EntityDestinationFlags : uint
    {
        None = 0,
        Directory = 0x1,
        AccessManager = 0x2,
        Clients = 0x4,
        PeopleCounting = 0x8,
        ThreatLevels = 0x10,
    }
}
