using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Associates entities with required and granted privileges.
    /// </summary>
    public interface IEntitiesPrivileges
    {
        /// <summary>
        /// Privileges request containers.
        /// </summary>
        IList<EntityPrivilegeData> PrivilegeData { get; set; }

        /// <summary>
        /// Does this model require no privilege or no privilege for a specific entity is required?
        /// </summary>
        bool RequireNoPrivileges { get; set; }

        /// <summary>
        /// Add request of granted privileges for a specific entity.
        /// </summary>
        void AddRequest( IEntity entity, IList<Guid> requestedPrivileges );

        /// <summary>
        /// Does model contains this entity?
        /// </summary>
        bool ContainsEntity( IEntity entity );

        /// <summary>
        /// Does model contains this entityId?
        /// </summary>
        bool ContainsEntity( Guid entityId );

        /// <summary>
        /// Return granted privileges for a specific entity.
        /// </summary>
        IList<Guid> GetGrantedPrivileges( IEntity entity );

        /// <summary>
        /// Return granted privileges for a specific entity.
        /// </summary>
        IList<Guid> GetGrantedPrivileges( Guid entityId );

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        bool HasGrantedPrivilege( IEntity entity, Guid privilege );

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        bool HasGrantedPrivilege( IEntity entity, string privilege );

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        bool HasGrantedPrivilege( Guid entityId, string privilege );
    }
}
