/*
 * Configures a custom field: the entity type it belongs to, its name, default value, group and
 * group priority, value type and owner. Flags mark it as mandatory, unique, shown in reports or
 * read-only.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomFieldConfig : IFieldObject
    {
        string EntityType { get; set; }
        string Name { get; set; }
        string DefaultValue { get; set; }
        string GroupName { get; set; }
        int GroupPriority { get; set; }
        Guid Id { get; set; }
        bool Mandatory { get; set; }
        bool Unique { get; set; }
        bool ShowInReports { get; set; }
        string ValueType { get; set; }
        Guid Owner { get; set; }
        bool IsReadOnly { get; set; }
        /// <summary>
        /// An int rather than a list.
        /// </summary>
        int CustomDataTypes { get; set; }
    }
}
