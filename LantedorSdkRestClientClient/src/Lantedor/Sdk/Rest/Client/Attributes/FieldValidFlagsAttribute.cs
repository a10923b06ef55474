using System;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    /// <summary>
    /// The valid flags the server must load for a field or a relation to be filled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class FieldValidFlagsAttribute : Attribute
    {
        public FieldValidFlagsAttribute(uint validFlags)
        {
            ValidFlags = validFlags;
        }

        /// <summary>Takes the flags as any enumeration value or integer.</summary>
        public FieldValidFlagsAttribute(object validFlags)
        {
            ValidFlags = validFlags == null ? 0u : unchecked((uint)Convert.ToInt64(validFlags));
        }

        public uint ValidFlags { get; }
    }
}
