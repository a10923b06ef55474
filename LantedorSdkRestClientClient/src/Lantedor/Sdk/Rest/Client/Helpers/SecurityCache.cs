/*
 * Keeps each entity's granted privilege ids in one dictionary behind a lock shared by readers and
 * writers.
 */
using System;
using System.Collections.Generic;

namespace Lantedor.Sdk.Rest.Client.Helpers
{
    /// <summary>The privileges granted on entities, kept once read.</summary>
    public class SecurityCache
    {
        private readonly Dictionary<Guid, List<Guid>> _privileges = new Dictionary<Guid, List<Guid>>();

        public bool TryGet(Guid entityId, out List<Guid> grantedPrivileges)
        {
            lock (_privileges)
                return _privileges.TryGetValue(entityId, out grantedPrivileges);
        }

        public void Insert(Guid entityId, List<Guid> grantedPrivileges)
        {
            // Replaces any earlier entry and stores the caller's list itself, so later changes to
            // it show through.
            lock (_privileges)
                _privileges[entityId] = grantedPrivileges;
        }
    }
}
