/*
 * Selection choices: browse only, pick one item, or pick several.
 */
namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    public enum SelectionModeEnum
    {
        Browse,
        SingleSelection,
        MultiSelection
    }
}
