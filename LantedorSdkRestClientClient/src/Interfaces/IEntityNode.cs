/*
 * Holds one node of an area tree: an entity's id, name and type, with its areas as nested nodes of
 * the same type.
 */
using System;
using System.Collections.Generic;
using Lantedor.Sdk.Rest.Client.Helpers;

namespace Lantedor.Sdk.Rest.Client.Client.Interfaces
{
    /// <summary>The EntityNode entity as its callers see it.</summary>
    public interface IEntityNode : IFieldObject
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string EntityType { get; set; }
        IList<IEntityNode> Areas { get; set; }
        void InitializeAllFields();
    }
}
