/*
 * Choices for how column widths expand: none, first, last, or proportional variants.
 */
namespace Lantedor.Mobile.Windows.Controls.ListView
{
    public enum FlowColumnExpand
    {
        None,
        First,
        Last,
        Proportional,
        ProportionalFirst,
        ProportionalLast
    }
}
