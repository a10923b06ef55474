namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Provides the System Runtime Compiler Services Is Read Only Attribute to allow modern C# functionality in net37 enviroment.
    /// </summary>
    /// <seealso cref="System.Attribute" />
    internal sealed class IsReadOnlyAttribute : Attribute { }
}
