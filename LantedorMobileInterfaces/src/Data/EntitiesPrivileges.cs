using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Model associating entities with required and granted privileges.
    /// </summary>
    public class EntitiesPrivileges : IEntitiesPrivileges
    {
        /// <summary>
        /// Privileges request containers.
        /// </summary>
        public IList<EntityPrivilegeData> PrivilegeData { get; set; }

        /// <summary>
        /// Does this model require no privilege or no privilege for a specific entity is required?
        /// </summary>
        public bool RequireNoPrivileges { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntitiesPrivileges()
        {
            // Starts with no requests; lookups on an empty model report no entity and no
            // privileges.
            PrivilegeData = new List<EntityPrivilegeData>();
        }

        /// <summary>
        /// Add request of granted privileges for a specific entity.
        /// </summary>
        public void AddRequest( IEntity entity, IList<Guid> requestedPrivileges )
        {
            // Duplicates are not checked; when one entity is added twice, lookups use the first
            // entry.
            PrivilegeData.Add( new EntityPrivilegeData( entity, requestedPrivileges ) );
        }

        /// <summary>
        /// Does model contains this entity?
        /// </summary>
        public bool ContainsEntity( IEntity entity )
        {
            // Throws NullReferenceException when entity is null.
            return ContainsEntity( entity.Id );
        }

        /// <summary>
        /// Does model contains this entityId?
        /// </summary>
        public bool ContainsEntity( Guid entityId )
        {
            // Entries whose Entity is null are skipped, not matched.
            return PrivilegeData
                .Where( i => i.Entity != null )
                .Any( i => i.Entity.Id == entityId );
        }

        /// <summary>
        /// Return granted privileges for a specific entity.
        /// </summary>
        public IList<Guid> GetGrantedPrivileges( IEntity entity )
        {
            // An unknown entity gets a fresh empty list, so adding to it never changes this model;
            // entity must not be null.
            EntityPrivilegeData containsData = PrivilegeData.Where( i => i.Entity != null ).FirstOrDefault( i => i.Entity.Id == entity.Id );

            // A found entry returns its own list, so changes by the caller alter this model.
            return ( containsData == null ) ? new List<Guid>() : containsData.GrantedPrivileges;
        }

        /// <summary>
        /// Return granted privileges for a specific entity.
        /// </summary>
        public IList<Guid> GetGrantedPrivileges( Guid entityId )
        {
            EntityPrivilegeData containsData = PrivilegeData.Where( i => i.Entity != null ).FirstOrDefault( i => i.Entity.Id == entityId );

            return ( containsData == null ) ? new List<Guid>() : containsData.GrantedPrivileges;
        }

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        public bool HasGrantedPrivilege( IEntity entity, string privilege )
        {
            IList<Guid> grantedPrivileges = GetGrantedPrivileges( entity );

            // The string must parse as a GUID or this throws even when the entity is unknown; the
            // null check only covers a null GrantedPrivileges list.
            return grantedPrivileges?.Contains( new Guid( privilege ) ) ?? false;
        }

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        public bool HasGrantedPrivilege( IEntity entity, Guid privilege )
        {
            IList<Guid> grantedPrivileges = GetGrantedPrivileges( entity );

            return grantedPrivileges?.Contains( privilege ) ?? false;
        }

        /// <summary>
        /// Does this entity has a specific granted privilege?
        /// </summary>
        public bool HasGrantedPrivilege( Guid entityId, string privilege )
        {
            IList<Guid> grantedPrivileges = GetGrantedPrivileges( entityId );

            return grantedPrivileges?.Contains( new Guid( privilege ) ) ?? false;
        }
    }
}
