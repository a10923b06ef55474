namespace Lantedor.Mobile.Windows.Controls.EntityBrowser
{
    /// <summary>
    /// What the search text does: runs a search, or filters the listed items by their text.
    /// </summary>
    public enum EntityBrowserFiltering
    {
        Search,
        TextFilter
    }
}
