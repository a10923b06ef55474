using Lantedor.Sdk.Rest.Client.Client.Interfaces;
using Lantedor.Sdk.Rest.Client.Client.Model;
using System;
using System.Collections.Generic;

namespace Lantedor.Mobile.Interfaces.Data
{
    /// <summary>
    /// Model associating entities with required and granted privileges.
    /// </summary>
    public class EntityPrivilegeData
    {
        /// <summary>
        /// Entity to inquire about privileges.
        /// </summary>
        public IEntity Entity { get; set; }

        /// <summary>
        /// Privileges that were granted to the entity.
        /// </summary>
        public IList<Guid> GrantedPrivileges { get; set; }

        /// <summary>
        /// Privileges that were asked to be granted to the entity.
        /// </summary>
        public IList<Guid> RequestedPrivileges { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntityPrivilegeData( IEntity entity, IList<Guid> requestedPrivileges )
        {
            // Granted privileges always start empty and are filled in later; requested privileges
            // are kept as the caller's list.
            Entity = entity;
            RequestedPrivileges = requestedPrivileges;
            GrantedPrivileges = new List<Guid>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntityPrivilegeData( Entity entity )
            : this( entity, new List<Guid>() )
        {
        }

        /// <summary>
        /// Throws FormatException when the string is not a GUID, and ArgumentNullException when it
        /// is null.
        /// </summary>
        public bool HasGrantedPrivilege( string privilege )
        {
            // Throws if GrantedPrivileges has been set to null.
            return GrantedPrivileges.Contains( new Guid( privilege ) );
        }
    }
}
