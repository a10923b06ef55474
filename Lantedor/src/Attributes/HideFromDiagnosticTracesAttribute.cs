using System;

namespace Lantedor.Attributes
{
    /// <summary>
    ///     An attribute we can decorate anything with that we
    ///    want to hide from the diagnostic traces.
    /// </summary>
    public class HideFromDiagnosticTracesAttribute : Attribute
    {
    }
}
