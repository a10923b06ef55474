/*
 * Minimal contract for a row: it exposes only a read-only Title string.
 */
namespace Lantedor.Mobile.Windows.Controls
{
    public interface ISectionRow
    {
        string Title { get; }
    }
}
