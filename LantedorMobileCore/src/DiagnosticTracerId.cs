/*
 * Tracer identifiers; Map holds the string "Map" through nameof.
 */
namespace Lantedor.Mobile.Core
{
    public static class DiagnosticTracerId
    {
        public const string Map = nameof(Map);
    }
}
