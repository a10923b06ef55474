using System;

namespace Lantedor.Workspace.Attributes
{
    /// <summary>
    /// Names the privilege a user needs for an enum value to be offered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class PrivilegeAttribute : Attribute
    {
        public PrivilegeAttribute(string privilege)
        {
            Privilege = new Guid(privilege);
        }

        public Guid Privilege { get; }
    }
}
