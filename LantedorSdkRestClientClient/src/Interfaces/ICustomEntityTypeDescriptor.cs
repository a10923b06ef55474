/*
 * Describes a custom entity type by identity, name, version and icons. It lists the supported
 * events, the child types and the capabilities, and adds access privileges, a free-form properties
 * object and a single-instance flag.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomEntityTypeDescriptor : IFieldObject
    {
        Guid Id { get; set; }
        /// <summary>
        /// Icon and SmallIcon are Guids, while IconImage and SmallIconImage are strings.
        /// </summary>
        Guid Icon { get; set; }
        Guid SmallIcon { get; set; }
        string Name { get; set; }
        string Version { get; set; }
        IList<string> SupportedEvents { get; set; }
        /// <summary>
        /// Custom events are listed by int id, unlike SupportedEvents, which holds strings; child
        /// custom entity types are listed by Guid.
        /// </summary>
        IList<int> SupportedCustomEvents { get; set; }
        IList<string> ChildEntityTypesSupported { get; set; }
        IList<Guid> ChildCustomEntityTypesSupported { get; set; }
        IList<string> Capabilities { get; set; }
        ICustomEntityTypeAccessPrivilege AccessPrivileges { get; set; }
        IFieldObject Properties { get; set; }
        bool SingleInstance { get; set; }
        string IconImage { get; set; }
        string SmallIconImage { get; set; }
    }
}
