/*
 * One custom field value, identified by a Guid and a name, with the value held as a string.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomField : IFieldObject
    {
        #region Properties
        Guid Id { get; set; }
        string Name { get; set; }
        string Value { get; set; }
        #endregion
    }
}
