using System;

namespace Lantedor.Attributes
{
    /// <summary>
    ///     Used to to show that this assembly is a child of another assembly.
    ///     This is typically used for 3rd party SDK assemblies, where we want
    ///     to proxy the 3rd party implementation by adding our own assembly to
    ///     the attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ParentAssemblyAttribute : Attribute
    {
        public string Name { get; }

        /// <summary>
        /// Matched against loaded assemblies by simple name in GetParentAssembly, so this should be
        /// the assembly's name without version or culture.
        /// </summary>
        public ParentAssemblyAttribute(string name)
        {
            Name = name;
        }
    }
}
