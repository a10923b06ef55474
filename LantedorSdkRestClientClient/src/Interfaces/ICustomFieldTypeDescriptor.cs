/*
 * Describes a custom field type by a nullable id, a name, a description and a data type, with a
 * list of string values.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomFieldTypeDescriptor : IFieldObject
    {
        int? Id { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string DataType { get; set; }
        IList<string> Values { get; set; }
    }
}
