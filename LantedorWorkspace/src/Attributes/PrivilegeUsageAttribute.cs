using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Names the privileges a type checks before it acts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class PrivilegeUsageAttribute : Attribute
    {
        public PrivilegeUsageAttribute(params string[] privileges)
        {
            Privileges = privileges.Select(privilege => new Guid(privilege)).ToList().AsReadOnly();
        }

        public IReadOnlyList<Guid> Privileges { get; }
    }
}
