using System;
using System.Runtime.CompilerServices;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    /// <summary>
    /// Names the server field a property reads and writes. Without a name, the property's own name is the field name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class FieldAttribute : Attribute
    {
        public FieldAttribute([CallerMemberName] string name = null)
        {
            Name = name;
        }

        /// <summary>The field name in the server's JSON.</summary>
        public string Name { get; }
    }
}
