using System;

namespace Lantedor.Sdk.Rest.Client.Role.CodeGeneration
{
    /// <summary>
    /// Marks a property of a role's configuration as a parameter of its REST interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class RestParameterPropertyAttribute : Attribute
    {
        public RestParameterPropertyAttribute(bool isParameter)
        {
            IsParameter = isParameter;
        }

        public bool IsParameter { get; }
    }
}
