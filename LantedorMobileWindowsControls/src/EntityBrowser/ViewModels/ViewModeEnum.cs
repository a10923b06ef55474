/*
 * Two ways to lay out items: a list or a thumbnail grid.
 */
namespace Lantedor.Mobile.Windows.Controls.EntityBrowser.ViewModels
{
    public enum ViewModeEnum
    {
        ListView,
        ThumbnailGrid,
    }
}
