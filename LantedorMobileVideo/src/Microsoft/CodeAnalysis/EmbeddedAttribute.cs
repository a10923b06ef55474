namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>
    /// Provides the Code Analysis Attribute that will embed a type into the assembly that utilizes it.
    /// </summary>
    /// <seealso cref="System.Attribute" />
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false)]
#pragma warning disable CS0436 // Type conflicts with imported type
    internal sealed class EmbeddedAttribute : Attribute
#pragma warning restore CS0436 // Type conflicts with imported type
    {
    }
}
