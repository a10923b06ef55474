using System;

namespace Lantedor.Sdk.Rest.Client.Attributes
{
    /// <summary>
    /// Marks an interface whose implementation derives from <see cref="ClassBase"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class GeneratedInterfaceAttribute : Attribute
    {
        public Type ClassBase { get; set; }
    }
}
