/*
 * Defines a custom event by int id and name, with role and role subtype Guids and the entity type
 * it supports.
 */
using Lantedor.Sdk.Rest.Client.Helpers;
using System;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    public interface ICustomEvent : IFieldObject
    {
        #region Properties
        int Id { get; set; }
        string Name { get; set; }
        Guid Role { get; set; }
        Guid RoleSubType { get; set; }
        string SupportedEntityType { get; set; }
        #endregion
    }
}
