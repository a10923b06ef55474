/*
 * Formats for exporting diagnostics: plain text, XML or JSON.
 */
namespace Lantedor.Mobile.Core.Diagnostics
{
    public enum ExportFormat
    {
        Plaintext,
        Xml,
        Json
    }
}
